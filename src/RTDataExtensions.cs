/*
 * Extension methods that write Unity Vector2, Vector3 and Vector4 values into RTData slots as
 * RTVector and read them back as nullable vectors. Each setter returns the same RTData, so several
 * writes can be chained on one packet. A getter returns null when the slot holds no vector. The
 * Vector3 and Vector4 getters also return null when the stored vector lacks its z or w component,
 * so a shorter vector reads as absent rather than padded with zeros.
 */
using GameSparks.RT;
using UnityEngine;

public static class RTDataExtensions
{
    public static RTData SetVector2(this RTData data, uint index, Vector2 vector2)
    {
        data.SetRTVector(index, new RTVector(vector2.x, vector2.y));
        return data;
    }

    public static Vector2? GetVector2(this RTData data, uint index)
    {
        if (!data.GetRTVector(index).HasValue)
        {
            return null;
        }

        var rtVector = data.GetRTVector(index).Value;

        // Only x and y are read; any z or w stored in the slot is dropped.
        return new Vector2(rtVector.x.Value, rtVector.y.Value);
    }

    public static RTData SetVector3(this RTData data, uint index, Vector3 vector3)
    {
        data.SetRTVector(index, new RTVector(vector3.x, vector3.y, vector3.z));
        return data;
    }

    public static Vector3? GetVector3(this RTData data, uint index)
    {
        if (!data.GetRTVector(index).HasValue)
        {
            return null;
        }

        var rtVector = data.GetRTVector(index).Value;

        // A vector written with SetVector2 sets no z, so reading it here gives null.
        if (!rtVector.z.HasValue)
        {
            return null;
        }

        return new Vector3(rtVector.x.Value, rtVector.y.Value, rtVector.z.Value);
    }

    public static RTData SetVector4(this RTData data, uint index, Vector4 vector4)
    {
        data.SetRTVector(index, new RTVector(vector4.x, vector4.y, vector4.z, vector4.w));
        return data;
    }

    public static Vector4? GetVector4(this RTData data, uint index)
    {
        if (!data.GetRTVector(index).HasValue)
        {
            return null;
        }

        var rtVector = data.GetRTVector(index).Value;

        if (!rtVector.w.HasValue)
        {
            return null;
        }

        return new Vector4(rtVector.x.Value, rtVector.y.Value, rtVector.z.Value, rtVector.w.Value);
    }
}

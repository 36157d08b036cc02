// Stand-in for GameSparks.RT RTData and RTVector: a real-time packet's fields by index (only vectors are used).
using System.Collections.Generic;

namespace GameSparks.RT
{
    public struct RTVector
    {
        public float? x;
        public float? y;
        public float? z;
        public float? w;

        public RTVector(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = null;
            w = null;
        }

        public RTVector(float x, float y, float z) : this(x, y)
        {
            this.z = z;
        }

        public RTVector(float x, float y, float z, float w) : this(x, y, z)
        {
            this.w = w;
        }
    }

    /// <summary>
    /// Only vectors are kept under an index here, while the GameSparks RTData also stores numbers,
    /// strings and nested data.
    /// </summary>
    public class RTData
    {
        private readonly Dictionary<uint, RTVector> _vectors = new Dictionary<uint, RTVector>();

        public RTVector? GetRTVector(uint index)
        {
            return _vectors.TryGetValue(index, out RTVector vector) ? vector : (RTVector?)null;
        }

        public RTData SetRTVector(uint index, RTVector value)
        {
            _vectors[index] = value;
            return this;
        }
    }
}

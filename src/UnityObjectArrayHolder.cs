/*
 * Keeps an array of Unity objects, given to the constructor, in a ScriptableObject.
 */
using UnityEngine;

public class UnityObjectArrayHolder : ScriptableObject
{
    public readonly Object[] Objects;

    public UnityObjectArrayHolder(Object[] objects)
    {
        Objects = objects;
    }
}

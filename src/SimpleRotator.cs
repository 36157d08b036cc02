/*
 * Spins the object about its local X axis at speed degrees per second.
 */
using UnityEngine;

public class SimpleRotator : MonoBehaviour
{
    public float speed = 5.0f;

    void Update()
    {
        transform.Rotate(Time.deltaTime*speed, 0, 0);
     
    }
}

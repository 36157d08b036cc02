/*
 * Rotates the object about its local forward axis at one full turn per second of scaled time.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
	
	void Update ()
	{
		transform.Rotate(Vector3.forward, 360 * Time.deltaTime);
	}
}

/*
 * Each frame, sets this object's z position from which spawn points hold a guard, judged by the
 * name of each point's first child. A guard only at point 1 gives z 5, only at point 2 gives -5,
 * and at both gives 0.
 */
using UnityEngine;

public class SpawnPointMover : MonoBehaviour
{
    public GameObject spawnPoint1;
    public GameObject spawnPoint2;
    private Transform movetransform;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // When neither point has a guard, no branch matches and z stays unchanged; each point
        // needs at least one child or GetChild(0) fails.
        if (spawnPoint1.transform.GetChild(0).name != "No Guard(Clone)" && spawnPoint2.transform.GetChild(0).name == "No Guard(Clone)")
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, 5f);
        }
        else if (spawnPoint1.transform.GetChild(0).name == "No Guard(Clone)" && spawnPoint2.transform.GetChild(0).name != "No Guard(Clone)")
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, -5f);
        }
        else if (spawnPoint1.transform.GetChild(0).name != "No Guard(Clone)" && spawnPoint2.transform.GetChild(0).name != "No Guard(Clone)")
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
        }
    }
}

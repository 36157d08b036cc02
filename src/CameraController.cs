/*
 * Switches between four camera GameObjects by enabling one and disabling the other three. Each To
 * method activates its target first, then deactivates the rest. All four fields must be assigned,
 * since Activate and DeActivate call SetActive on the reference without any check.
 */
using UnityEngine;
using Cinemachine;

public class CameraController : MonoBehaviour
{
    public GameObject start;
    public GameObject overview;

    public GameObject cm2;
    public GameObject cm3;

    void Start()
    {
    }

    public void ToOverview()
    {
        Activate(overview);
        DeActivate(start);

        DeActivate(cm2);
        DeActivate(cm3);

    }

    public void ToStart()
    {
        Activate(start);
        DeActivate(overview);

        DeActivate(cm2);
        DeActivate(cm3);
    }

    public void ToCM2()
    {
        Activate(cm2);
        DeActivate(start);
        DeActivate(overview);
        DeActivate(cm3);
    }

    public void ToCM3()
    {
        Activate(cm3);
        DeActivate(start);
        DeActivate(overview);
        DeActivate(cm2);
    }

    private void Activate(GameObject go)
    {
        go.SetActive(true);
    }

    private void DeActivate(GameObject go)
    {
        go.SetActive(false);
    }
}

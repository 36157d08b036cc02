/*
 * Holds references to three lighting setup objects and has no behavior.
 */
using UnityEngine;
using Zenject;

public class LightingTypes : MonoBehaviour
{
    public GameObject directionalLighting;
    public GameObject threePointLighting;
    public GameObject dramaticLighting;
}

/*
 * On Start, attaches a DefaultPlatform component to this GameObject; settings is unused here.
 */
using UnityEngine;
using GameSparks.Platforms;

public class GameSparksUnity : MonoBehaviour
{
    public GameSparksSettings settings;

    void Start()
    {
        gameObject.AddComponent<DefaultPlatform>();
    }
}

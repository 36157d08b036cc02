/*
 * Deactivates its GameObject in Awake everywhere except the Unity Editor, as reported by
 * Application.isEditor.
 */
using UnityEngine;

public class HideIfNotEditor : MonoBehaviour
{
    private void Awake()
    {
        if (!Application.isEditor)
        {
            gameObject.SetActive(false);
        }
    }
}

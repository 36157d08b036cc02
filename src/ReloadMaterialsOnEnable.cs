/*
 * On every enable, looks up the material's shader by name and reassigns it; if Shader.Find returns
 * null, the material is left unchanged.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class ReloadMaterialsOnEnable : MonoBehaviour
{
    private void OnEnable()
    {
        var mesh = GetComponent<MeshRenderer>();
        var shad = Shader.Find(mesh.material.shader.name);
        if (shad == null)
            return;
        mesh.material.shader = shad;
    }

}

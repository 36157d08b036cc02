/*
 * Exposes write-only colour, segment count and fill properties that forward to shader properties
 * of a material found in Awake. That material comes from a MeshRenderer if present, otherwise from
 * a UI Image. Every setter does nothing while no material was found, including calls made before
 * Awake runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleShaderControl: MonoBehaviour
{
    private Material material;
    public Color MainColor
    {
        set 
        {
            if (material == null)
                return;
            material.SetColor("_BoundColor", value);
        }
    }

    public Color SecondaryColor
    {
        set
        {
            if (material == null)
                return;
            material.SetColor("_BgColor", value);
        }
    }

    public int Segments
    {
        set
        {
            if (material == null)
                return;
            material.SetInt("_Segments", value);
        }
    }

    public float Fill 
    {
        set
        {
            if (material == null)
                return;
            material.SetFloat("_Fill", value);
        }
    }

    private void Awake() 
    {
        MeshRenderer rend = gameObject.GetComponent<MeshRenderer>();
        if (rend != null)
        {
            // Renderer.material gives this renderer its own material instance, so setters here
            // leave the shared asset unchanged; in the editor the shader is reassigned through a
            // lookup by its own name.
            material = rend.material;
            if (Application.isEditor)
                material.shader = Shader.Find(rend.material.shader.name);
            return;
        }

        Image img = gameObject.GetComponent<Image>();
        
        if (img == null)
        {
            return;
        }

        material = img.material;
    }
}

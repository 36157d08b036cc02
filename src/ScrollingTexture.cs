/*
 * Scrolls the detail albedo map of an assigned material every frame by moving its texture offset
 * along scrollDirection at scrollSpeed per second, starting from zero.
 */
using UnityEngine;

public class ScrollingTexture: MonoBehaviour
{
    public Material scrollingMaterial;
    public Vector2 scrollDirection;
    public float scrollSpeed;
    
    private Vector2 currentOffset;

    private void Start()
    {
        Vector2 offset = new Vector2(0f, 0f);
        scrollingMaterial.SetTextureOffset("_DetailAlbedoMap", offset);
        currentOffset = scrollingMaterial.GetTextureOffset("_DetailAlbedoMap");
    }

    private void Update()
    {
        // The offset grows without limit; for example, direction (1,0) at speed 0.5 reaches x = 5
        // after 10 seconds.
        currentOffset += scrollDirection * scrollSpeed * Time.deltaTime;
        scrollingMaterial.SetTextureOffset("_DetailAlbedoMap", currentOffset);
    }

}

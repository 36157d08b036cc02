/*
 * Tags a menu tile with a width class and a focus flag, which MenuTileContainer uses to pack tiles
 * and MenuTileManager uses to pick the container to scroll to.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuTile : MonoBehaviour
{
    [SerializeField]
    private ESize _size;
    [SerializeField]
    private bool _isFocus;

    public ESize Size => _size;
    public bool IsFocus => _isFocus;

    public MenuTileContainer Container { get; set; }
    
     public enum ESize
    {
        /// <summary>
        /// Enum values are percentages of a container's capacity of 100, and TryAddTile adds them
        /// up.
        /// </summary>
        Fill_100 = 100,
        Fill_66 = 66,
        Fill_50 = 50,
        Fill_33 = 33
    }

    public class Aspects
    {
        public const float Fill_100 = 0.66964287f;
        public const float Fill_66 = 1f;
        public const float Fill_50 = 1.3392857f;
        public const float Fill_33 = 2.0270271f;
    }
}

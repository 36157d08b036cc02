/*
 * Asset holding three background sprites for a button's active, highlighted and disabled looks.
 */
using UnityEngine;

namespace CaldaNex.ScriptableObjects
{
    public class ButtonBackgroundAssetsCollectionScriptableObject : ScriptableObject
    {
        public Sprite ActiveSprite;
        public Sprite HighlightedSprite;
        public Sprite DisabledSprite;
    }
}

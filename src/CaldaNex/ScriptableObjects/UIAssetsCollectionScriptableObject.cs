/*
 * Asset holding three sets of button visuals: background sprites, text materials and icon
 * gradients. GetButtonAssetsCollection maps a button color to one set.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI.Extensions;
using ButtonMeta = CaldaNex.UI.Button.ButtonMeta;

namespace CaldaNex.ScriptableObjects
{
    public class UIAssetsCollectionScriptableObject : ScriptableObject
    {
        /// <summary>
        /// The TabGroup attributes make Odin Inspector split these fields into Background, Text and
        /// Icon tabs, one sprite, material or gradient per button state.
        /// </summary>
        [Serializable]
        public class ButtonAssetsCollection
        {
            [TabGroup("Background")]
            public Sprite ActiveSprite;

            [TabGroup("Background")]
            public Sprite HighlightedSprite;

            [TabGroup("Background")]
            public Sprite DisabledSprite;

            [TabGroup("Text")]
            public Material ActiveTextMaterial;

            [TabGroup("Text")]
            public Material DisabledTextMaterial;

            [TabGroup("Text")]
            public Material HighlightedTextMaterial;

            [TabGroup("Icon")]
            public GradientKey ActiveIconGradient;

            [TabGroup("Icon")]
            public GradientKey DisabledIconGradient;

            [TabGroup("Icon")]
            public GradientKey HighlightedIconGradient;
        }

        public ButtonAssetsCollection RedButtonAssets;

        public ButtonAssetsCollection GreenButtonAssets;

        public ButtonAssetsCollection BlueButtonAssets;

        /// <summary>
        /// Red, Green and Blue each return their own field, which is null if that field was left
        /// unassigned on the asset.
        /// </summary>
        public ButtonAssetsCollection GetButtonAssetsCollection(ButtonMeta.ColorType colorType)
        {
            ButtonAssetsCollection buttonAssetsCollection = null;
            switch (colorType)
            {
                case ButtonMeta.ColorType.Red:
                    buttonAssetsCollection = RedButtonAssets;
                    break;
                case ButtonMeta.ColorType.Green:
                    buttonAssetsCollection = GreenButtonAssets;
                    break;
                case ButtonMeta.ColorType.Blue:
                    buttonAssetsCollection = BlueButtonAssets;
                    break;
                default:
                    // Any other value, such as an integer cast to ColorType outside the three
                    // named members, throws instead of returning null.
                    throw new ArgumentOutOfRangeException(nameof(colorType), colorType, null);
            }

            return buttonAssetsCollection;
        }
    }
}

/*
 * Recolors the injected materials from localization data: each material name is turned into a
 * localization key, and that key's translation is parsed as an HTML color string. This runs once
 * at construction and again on every localize event, so the colors follow the active language.
 */
using System.Collections.Generic;
using CaldaNex.Interfaces;
using I2.Loc;
using UnityEngine;

namespace CaldaNex.Control
{
    public class ColorUpdateController
    {
        private const string ColorMaterialPrefix = "00 - Fusion ";
        private const string ColorPrefix = "Assets/Color/";
        private ILocalizationController _localizationController;

        public List<Material> materials;

        [Zenject.Inject]
        public ColorUpdateController(ILocalizationController localizationController, List<Material> _materials)
        {
            _localizationController = localizationController;
            materials = _materials;
            LocalizationManager.OnLocalizeEvent += Update;
            Update();
        }

        private void Update()
        {
            if (materials == null)
            {
                return;
            }

            for (var i = 0; i < materials.Count; i++)
            {
                // Example: "00 - Fusion Red" becomes the key "Assets/Color/Red". A name without
                // the prefix is used as the key unchanged.
                var key = materials[i].name.Replace(ColorMaterialPrefix, ColorPrefix);

                // A translation that doesn't parse as a color leaves the material's color as it
                // was.
                if (ColorUtility.TryParseHtmlString(_localizationController.GetTranslation(key, null),
                    out Color color))
                {
                    materials[i].color = color;
                }
            }
        }
    }
}

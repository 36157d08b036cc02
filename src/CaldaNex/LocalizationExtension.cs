using System.Collections.Generic;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Localization;
using CaldaNex.Interfaces;
using I2.Loc;
using UnityEngine;

namespace CaldaNex
{
    /// <summary>
    /// Fills the parameters of a Localize's text ({[AMOUNT]}, {[ITEM_NAME]}, ...). The values are
    /// kept by a Parameters component beside the Localize, which I2 asks when it localizes the
    /// text; every bind localizes the text again. Returns the Localize, so binds can be chained.
    /// </summary>
    public static class LocalizationExtension
    {
        /// <summary>
        /// Set by the LocalizationController when it is made; names are translated through it.
        /// </summary>
        public static ILocalizationController _localizationController;

        public static Localize BindString(this Localize localize, string tag, string value)
        {
            var parameters = localize.GetComponent<Parameters>() ?? localize.gameObject.AddComponent<Parameters>();
            parameters.Values[tag] = value;
            localize.SetTerm(localize.Term);
            return localize;
        }

        public static Localize BindCount(this Localize localize, int count)
        {
            return localize.BindString(Tags.AMOUNT, count.ToString());
        }

        public static Localize BindFraction(this Localize localize, int nominator, int denominator)
        {
            return localize.BindString(Tags.AMOUNT_NOMINATOR, nominator.ToString())
                .BindString(Tags.AMOUNT_DENOMINATOR, denominator.ToString());
        }

        /// <summary>
        /// STATE becomes the On or Off button text.
        /// </summary>
        public static Localize BindState(this Localize localize, bool state)
        {
            return localize.BindString(Tags.STATE, Translate(state ? "On" : "Off", Categories.TooltipsButtons));
        }

        /// <summary>
        /// ITEM_NAME, ITEM_DESCRIPTION and ITEM_CATEGORY of the item.
        /// </summary>
        public static Localize BindGSItem(this Localize localize, GSItem item)
        {
            return localize.BindString(Tags.ITEM_NAME, Translate(item.NameID.ToString(), Categories.ItemName))
                .BindString(Tags.ITEM_DESCRIPTION, Translate(item.NameID.ToString(), Categories.ItemDescription))
                .BindString(Tags.ITEM_CATEGORY, Translate(item.CategoryID.ToString(), Categories.CategoryName));
        }

        public static Localize BindItemCategory(this Localize localize, ItemCategory category)
        {
            return localize.BindString(Tags.ITEM_CATEGORY, Translate(((int)category).ToString(), Categories.CategoryName));
        }

        private static string Translate(string identifier, string category)
        {
            return _localizationController?.GetTranslation(identifier, category) ?? category + "/" + identifier;
        }

        /// <summary>
        /// The parameter values bound to the Localize on the same object.
        /// </summary>
        public class Parameters : MonoBehaviour, ILocalizationParamsManager
        {
            public readonly Dictionary<string, string> Values = new Dictionary<string, string>();

            public string GetParameterValue(string param)
            {
                return Values.TryGetValue(param, out var value) ? value : null;
            }
        }
    }
}

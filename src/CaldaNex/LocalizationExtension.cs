using CaldaNex.Data.Equipment;
using CaldaNex.Data.Localization;
using CaldaNex.Interfaces;
using I2.Loc;

namespace CaldaNex
{
    /// <summary>
    /// Fills the parameters of a Localize's text ({[AMOUNT]}, {[ITEM_NAME]}, ...). The values are
    /// kept by a LocalizationParamsManager beside the Localize; every bind localizes the text
    /// again. Returns the Localize, so binds can be chained.
    /// </summary>
    public static class LocalizationExtension
    {
        /// <summary>
        /// Set by the LocalizationController when it is made; names are translated through it, or
        /// straight through I2 before it exists.
        /// </summary>
        public static ILocalizationController _localizationController;

        public static Localize BindString(this Localize localize, string tag, string value)
        {
            var parameters = localize.GetComponent<LocalizationParamsManager>();
            if (parameters == null)
            {
                parameters = localize.gameObject.AddComponent<LocalizationParamsManager>();
            }

            parameters.SetParameterValue(tag, value);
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
            return _localizationController != null
                ? _localizationController.GetTranslation(identifier, category)
                : LocalizationManager.GetTranslation(category + "/" + identifier);
        }
    }
}

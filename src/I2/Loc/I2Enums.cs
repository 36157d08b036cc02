using System.Linq;
using I2.Loc;
using Sirenix.OdinInspector;

namespace I2.Loc
{
    /// <summary>
    /// Specifies whether a translation was corrected by a human or auto-translated by Google.
    /// </summary>
    public enum TranslationFlag : byte
    {
        /// <summary>
        /// Starts at 1 so that the default value 0 is set apart from both flags.
        /// </summary>
        Normal = 1,
        AutoTranslated = 2
    }

    /// <summary>
    /// Values are single bits, so several can be combined with | in one field.
    /// </summary>
    public enum eLanguageDataFlags
    {
        DISABLED = 0x01,
        KEEP_LOADED = 0x02,
        NOT_LOADED = 0x04
    }

    /// <summary>
    /// Plural categories a language may use to pick a plural form for a count.
    /// </summary>
    public enum ePluralType
    {
        Zero,
        One,
        Two,
        Few,
        Many,
        Plural
    }

    /// <summary>
    /// One of 4 modes used to determine how import from a spreadsheet into 
    /// these loccalization components should be handled.
    /// </summary>
    public enum eSpreadsheetUpdateMode
    {
        /// <summary>
        /// LabelText only changes the name shown in the inspector, not the enum value.
        /// </summary>
        [LabelText("None (cancel)")]
        None,
        [LabelText("Replace")]
        Replace,
        [LabelText("Merge (erase missing)")]
        Merge,
        [LabelText("Add new terms (replaces)")]
        AddNewTerms
    }
}

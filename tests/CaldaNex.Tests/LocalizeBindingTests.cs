/*
 * Builds an in-memory localization source with three English terms and checks that the Localize
 * bind extensions fill the placeholders of a UI Text label and refresh it.
 */
using CaldaNex.Data.Equipment;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CaldaNex.Tests
{
    /// <summary>
    /// Labels whose localized text takes values: each bind fills its parameter and shows the text
    /// again.
    /// </summary>
    public class LocalizeBindingTests
    {
        [Fact]
        public void BindsFillTheParametersOfTheLabelsText()
        {
            var source = new LanguageSourceData();
            source.mLanguages.Add(new LanguageData { Name = "English", Code = "en" });
            source.mTerms.Add(new TermData { Term = "Tests/Upgrade", Languages = new[] { "{[ITEM_NAME]}: {[AMOUNT_NOMINATOR]}/{[AMOUNT_DENOMINATOR]}" } });
            source.mTerms.Add(new TermData { Term = "Tests/Level", Languages = new[] { "Level {[AMOUNT]}" } });
            source.mTerms.Add(new TermData { Term = "Equipment/Name/77", Languages = new[] { "Aegis" } });
            // The added source and the cleared controller are global state; the finally block
            // restores both so other tests see neither.
            LocalizationManager.AddSource(source);
            var previous = LocalizationExtension._localizationController;
            LocalizationExtension._localizationController = null;
            try
            {
                var label = new GameObject("label").AddComponent<Text>();
                var localize = label.gameObject.AddComponent<Localize>();

                localize.Term = "Tests/Upgrade";
                // BindGSItem fills ITEM_NAME from the term for NameID 77, which reads Aegis, and
                // BindFraction fills both amounts, giving Aegis: 2/5.
                localize.BindGSItem(new GSItem { NameID = 77, CategoryID = 1 }).BindFraction(2, 5);
                Assert.Equal("Aegis: 2/5", label.text);

                // A second fraction replaces the earlier numbers while the bound item name stays.
                localize.BindFraction(3, 5);
                Assert.Equal("Aegis: 3/5", label.text);

                localize.Term = "Tests/Level";
                // After Term changes, BindCount fills AMOUNT in the new text, giving Level 12.
                localize.BindCount(12);
                Assert.Equal("Level 12", label.text);
            }
            finally
            {
                LocalizationExtension._localizationController = previous;
                LocalizationManager.RemoveSource(source);
            }
        }
    }
}

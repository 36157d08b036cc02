/*
 * Builds every dialog once at construction from the localization terms in the "Dialogue" category
 * and serves them by speaker. Each term key encodes the dialog name, the line number and the
 * speaker, and the key itself is stored as the line's text for later translation. GetDialog
 * narrows the dialogs to those featuring all requested speakers and delegates the choice to
 * Dialog.SelectNext.
 */
namespace CaldaNex.UI.Dialog
{
    using System.Collections.Generic;
    using System.Linq;
    using ModestTree;
    using UnityEngine;
    using Zenject;

    using Interfaces;

    public class DialogManager
    {
        private readonly List<Dialog> _dialogs;

        private readonly ILocalizationController _localizationController;

        [Inject]
        public DialogManager(ILocalizationController localizationController)
        {
            _localizationController = localizationController;

            _dialogs = new List<Dialog>();
            LoadDialogues();
        }

        public Dialog GetDialog(params string[] actors)
        {
            // A dialog qualifies only if its speakers include every requested actor; with none
            // qualifying, SelectNext receives an empty list and returns null.
            return Dialog.SelectNext(_dialogs.Where(dialog => actors.All(actor => dialog.Actors.Contains(actor))).ToList());
        }

        private void LoadDialogues()
        {
            var terms = _localizationController.GetTermsList("Dialogue");
            foreach (var term in terms)
            {
                // For a key such as "Dialogue/Intro#2#Pilot", the part after the first slash is
                // "Intro#2#Pilot".
                var termParts = term.Split('/');
                // Keys without a slash are skipped.
                if (termParts.HasAtMost(1))
                    continue;

                var idAndText = termParts[1].Split('#');
                // Fewer than three '#' parts skips the key; a middle part that is not an integer
                // makes int.Parse throw.
                if (idAndText.HasAtMost(2))
                    continue;

                AddDialog(idAndText[0], int.Parse(idAndText[1]), idAndText[2], term);
            }
        }

        /// <summary>
        /// Lines with the same name are merged into one dialog, created on first use.
        /// </summary>
        private void AddDialog(string text, int index, string speaker, string key)
        {
            Dialog dialog;
            var dialogIndex = _dialogs.FindIndex(x => x.Name.Equals(text));

            if (dialogIndex < 0)
            {
                dialog = new Dialog(text);
                _dialogs.Add(dialog);
            }
            else
            {
                dialog = _dialogs[dialogIndex];
            }

            dialog.Add(index, speaker, key);
        }
    }
}

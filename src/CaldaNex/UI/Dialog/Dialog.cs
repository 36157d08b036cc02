/*
 * Holds one named dialog as numbered lines, each a speaker and a localization term, and chooses
 * between dialogs by weighted random selection. Lines are kept unordered and sorted by number only
 * when Conversation is read. SelectNext updates each dialog's ChanceData, so selection history
 * lives on the Dialog objects and carries over between calls.
 */
namespace CaldaNex.UI.Dialog
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using ModestTree;
    using UnityEngine;

    public class Dialog
    {
        /// <summary>
        /// Each tuple is (line number, speaker, term); line numbers are unique within a dialog.
        /// </summary>
        private readonly List<Tuple<int, string, string>> _conversation;

        public readonly string Name;

        /// <summary>
        /// Speakers in first-appearance order, each listed once.
        /// </summary>
        public IEnumerable<string> Actors => _conversation.DistinctBy(x => x.Item2).Select(x => x.Item2);
        /// <summary>
        /// Lines sorted by line number as speaker-to-term pairs, for example lines added as 3, 1, 2
        /// play in the order 1, 2, 3.
        /// </summary>
        public IEnumerator<KeyValuePair<string, string>> Conversation => _conversation.OrderBy(x => x.Item1).Select(y => new KeyValuePair<string, string>(y.Item2, y.Item3)).GetEnumerator();

        public class Data
        {
            /// <summary>
            /// Count is how often this dialog was selected, Mod its cumulative upper bound in the
            /// last roll, and Recent marks the most recent pick.
            /// </summary>
            public int Count { get; set; }
            public float Mod { get; set; }
            public bool Recent { get; set; }
        }

        public Data ChanceData { get; set; }

        public Dialog(string name)
        {
            Name = name;

            _conversation = new List<Tuple<int, string, string>>();
            ChanceData = new Data();
        }

        /// <summary>
        /// A line number that already exists replaces the earlier line instead of adding a
        /// duplicate.
        /// </summary>
        public void Add(int id, string speaker, string term)
        {
            var index = _conversation.FindIndex(x => x.Item1 == id);
            if (index >= 0)
            {
                _conversation[index] = new Tuple<int, string, string>(id, speaker, term);
                return;
            }

            _conversation.Add(new Tuple<int, string, string>(id, speaker, term));
        }

        public static Dialog SelectNext(List<Dialog> dialogs)
        {
            var count = GetSum(dialogs);
            var roll = 0f;
            Dialog dialog;
            for (var i = 0; i < dialogs.Count; i++)
            {
                if (!dialogs[i].ChanceData.Recent)
                {
                    // The weight is Count * (sum - Count) + 1 over non-recent dialogs. With counts
                    // 0, 2 and 3 (sum 5), the weights are 1, 7 and 7, giving cumulative bounds 1,
                    // 8 and 15.
                    var mod = (dialogs[i].ChanceData.Count) * ((float)count - dialogs[i].ChanceData.Count) + 1f;
                    roll += mod;
                    dialogs[i].ChanceData.Mod = roll;
                }                
            }

            var random = UnityEngine.Random.Range(0f, roll);

            // The first dialog whose cumulative bound exceeds the roll wins, for example a roll of
            // 5 against bounds 1, 8 and 15 picks the second.
            dialog = dialogs.FirstOrDefault(x => !x.ChanceData.Recent && random < x.ChanceData.Mod);
            if (dialog == null)
            {
                // When nothing qualifies, for example an empty list or a roll equal to the total,
                // the recent dialog or null is returned and no counts change.
                return dialogs.FirstOrDefault(x => x.ChanceData.Recent);
            }

            dialog.ChanceData.Count++;

            // Only the winner stays marked recent, so it is left out of the next selection from
            // the same dialogs.
            dialogs.ForEach(x => x.ChanceData.Recent = false);
            dialog.ChanceData.Recent = true;

            return dialog;
        }

        /// <summary>
        /// Sums Count over non-recent dialogs; a null list gives 1.
        /// </summary>
        private static int GetSum(List<Dialog> dialogs) =>
            dialogs?.Where(x => !x.ChanceData.Recent).Sum(x => x.ChanceData.Count) ?? 1;
    }
}

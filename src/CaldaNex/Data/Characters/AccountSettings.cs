/*
 * Holds per-account preferences as nullable values, supplies default values, and packs them into a
 * GameSparks data object keyed by property name.
 */
using System.Collections.Generic;
using GameSparks.Core;
using I2.Loc;

namespace CaldaNex.Data.Characters {
	public sealed class AccountSettings {
		public string language { get; set; }
		public int? volumeMusic { get; set;}
		public int? volumeSFX { get; set;}
		public bool? notificationPush { get; set;}
		public bool? notificationInGame { get; set;}
		public bool? autoCompleteWarning { get; set;}

		/// <summary>
		/// A new instance is built on every read, so callers can change it freely; language is
		/// taken from the localization manager at that moment.
		/// </summary>
		public static AccountSettings Default => new AccountSettings() {
			autoCompleteWarning = true,
			language = LocalizationManager.CurrentLanguage,
			notificationInGame = true,
			notificationPush = false,
			volumeSFX = 50,
			volumeMusic = 50
		};

		/// <summary>
		/// Keys come from nameof, so renaming a property changes the key sent; null values are
		/// included as they are.
		/// </summary>
		public GSData GSData() {
			return new GSData(new Dictionary<string, object> {
				{ nameof(language), language },
				{ nameof(volumeMusic), volumeMusic },
				{ nameof(volumeSFX), volumeSFX },
				{ nameof(notificationPush), notificationPush },
				{ nameof(notificationInGame), notificationInGame },
				{ nameof(autoCompleteWarning), autoCompleteWarning }
			});
		}
	}
}

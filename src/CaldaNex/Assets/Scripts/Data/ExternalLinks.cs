/*
 * Exposes the game's external link addresses as static properties. Each getter reads the matching
 * term from the localization's Common_Links category on every access, so the value follows the
 * active language rather than being fixed when the class loads.
 */
using I2.Loc;
using UnityEngine;

namespace CaldaNex.Assets.Scripts.Data
{
	public class ExternalLinks
	{
		public static string TermsOfService => ScriptLocalization.Common_Links.ToS;
		public static string Valriren => ScriptLocalization.Common_Links.Valriren;

		public static string Facebook => ScriptLocalization.Common_Links.Facebook;

		public static string Discord => ScriptLocalization.Common_Links.Discord;

		public static string Instagram => ScriptLocalization.Common_Links.Instagram;

		public static string YouTube => ScriptLocalization.Common_Links.Youtube;

		public static string GooglePlayDevelop => ScriptLocalization.Common_Links.GooglePlayDevelop;

		public static string GooglePlayShowcase => ScriptLocalization.Common_Links.GooglePlayShowcase;

		public static string GooglePlayMaster => ScriptLocalization.Common_Links.GooglePlayMaster;
	}
}

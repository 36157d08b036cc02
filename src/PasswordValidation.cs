/*
 * Checks that a password has at least one digit, one uppercase letter, one lowercase letter and
 * eight or more characters. When any check fails, it fires a notice popup signal with the password
 * rules.
 */
using System.Text.RegularExpressions;

using JetBrains.Annotations;

using UnityEngine;

using Zenject;

using I2.Loc;

using CaldaNex.UI.Popup;
using CaldaNex.Data.UI;
using UnityEngine.Events;

public class PasswordValidation
{
	private SignalBus _signal;

	[Inject]
	public PasswordValidation(SignalBus signal)
	{
		_signal = signal;
	}

	public bool IsValidated(string passwordRepeat)
	{
		var regexDigit        = new Regex("[0-9]+");
		var regexUpperCase    = new Regex("[A-Z]+");
		var regexLowerCase    = new Regex("[a-z]+");
		// The patterns are unanchored, so each only needs a match somewhere: "abcdefG1" passes,
		// while "abcdefgh1" fails for lack of an uppercase letter.
		var minimumCharacters = new Regex(".{8,}");

		var validated =
			regexDigit.IsMatch(passwordRepeat) && regexUpperCase.IsMatch(passwordRepeat) &&
			minimumCharacters.IsMatch(passwordRepeat) && regexLowerCase.IsMatch(passwordRepeat);

		if (!validated)
		{
			_signal.Fire(new NoticePopup.Signal(ScriptLocalization.Errors.password_rules, ButtonTextId.Ok,true));
		}

		return validated;
	}
}

/*
 * Submits player support requests through a coroutine run by the injected coroutine controller.
 * The coroutine first checks subject and comment and maps the numeric type to a text type. It then
 * calls the fullest CreateTicket overload that the given name and email allow, and polls the
 * support controller's ticketSubmitted flag every frame until it holds a value. onComplete gets
 * true only for a true flag. The flag is reset to null after each run, including failed
 * validation, so the next request starts unset.
 */
using CaldaNex.Data;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Player;
using CaldaNex.Data.Signals;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using MovementEffects;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;


namespace CaldaNex.Control
{
    public class SupportController : ISupportController
    {
        private readonly SignalBus _signalBus;
        private readonly IZendeskController _zendeskController;
        private readonly ICoroutineController _coroutineHelper;

        [Inject]
        public SupportController(SignalBus signalBus, IZendeskController aZendeskController, ICoroutineController aCoroutineHelper)
        {
            _signalBus = signalBus;
            _zendeskController = aZendeskController;
            _coroutineHelper = aCoroutineHelper;
        }

        private void CreateTicket(string aSubject, string aComment, string aType)
        {
            _zendeskController.CreateTicket(aSubject, aComment, aType);
        }
        private void CreateTicket(string aEmail, string aSubject, string aComment, string aType)
        {
            _zendeskController.CreateTicket(aEmail, aSubject, aComment, aType);
        }
        private void CreateTicket(string aName, string aEmail, string aSubject, string aComment, string aType)
        {
            _zendeskController.CreateTicket(aName, aEmail, aSubject, aComment, aType);
        }
        private bool? DidTicketSubmitSuccessfully()
        {
            return _zendeskController.ticketSubmitted;
        }

        private void ResetTicketSubmitStatus()
        {
            _zendeskController.ticketSubmitted = null;
        }
        /// <summary>
        /// Leaves name and email null, so only the subject-and-comment form can be sent.
        /// </summary>
        public void SubmitTicket(string aSubject, string aComment, int aType, Action<bool> onComplete)
        {
            _coroutineHelper.RunCoroutine(OnTicketSubmitCoroutine(null, null, aSubject, aComment, aType, onComplete));
        }

        /// <summary>
        /// With no email given, the name is not sent either, because only the subject-and-comment
        /// branch can pass.
        /// </summary>
        public void SubmitTicket(string aSubject, string aComment, int aType, string aName, Action<bool> onComplete)
        {
            _coroutineHelper.RunCoroutine(OnTicketSubmitCoroutine(aName, null, aSubject, aComment, aType, onComplete));
        }
        public void SubmitTicket(string aSubject, string aComment, int aType, string aName, string aEmail, Action<bool> onComplete)
        {
            _coroutineHelper.RunCoroutine(OnTicketSubmitCoroutine(aName, aEmail, aSubject, aComment, aType, onComplete));
        }

        private IEnumerator<float> OnTicketSubmitCoroutine(string aName, string aEmail, string aSubject, string aComment, int aType, Action<bool> onComplete)
        {
            // Stops here when subject or comment is an empty string, showing an error and
            // reporting failure. A null value does pass this check.
            if (!VerifyTicket(aSubject, aComment, true))
            {
                onComplete?.Invoke(false);
                ResetTicketSubmitStatus();
                yield break;
            }

            string lType = string.Empty;

            // Any value outside 0..3 leaves the type as an empty string.
            switch (aType)
            {
                case 0:
                    lType = "bug";
                    break;
                case 1:
                    lType = "report";
                    break;
                case 2:
                    lType = "feature";
                    break;
                case 3:
                    lType = "billing";
                    break;
                default:
                    break;
            }

            // check combinations now
            if (VerifyTicket(aName, aEmail, aSubject, aComment))
            {
                CreateTicket(aName, aEmail, aSubject, aComment, lType);
            }
            else if (VerifyTicket(aEmail, aSubject, aComment))
            {
                CreateTicket(aEmail, aSubject, aComment, lType);
            }
            else if (VerifyTicket(aSubject, aComment, true))
            {
                CreateTicket(aSubject, aComment, lType);
            }
            else
            {
                DisplayError("");
                onComplete?.Invoke(false);
                ResetTicketSubmitStatus();
                yield break;
            }

            // Waits one frame at a time until the support controller sets the flag; the flag is
            // then cleared for the next request.
            bool? lResult = DidTicketSubmitSuccessfully();
            while (!lResult.HasValue)
            {
                yield return Timing.WaitForOneFrame;
                lResult = DidTicketSubmitSuccessfully();
            }
            onComplete?.Invoke(DidTicketSubmitSuccessfully() == true);
            ResetTicketSubmitStatus();
        }


        /// <summary>
        /// Only an exact empty string fails here, and an error popup appears only when showError is
        /// set.
        /// </summary>
        private bool VerifyTicket(string aSubject, string aComment, bool showError = false)
        {
            if (aSubject == string.Empty)
            {
                if(showError)
                    DisplayError(I2.Loc.ScriptLocalization.Errors.zendeskSubjectEmpty);
                return false;
            }

            if (aComment == string.Empty)
            {
                if (showError)
                    DisplayError(I2.Loc.ScriptLocalization.Errors.zendeskDescriptionEmpty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The email must be non-null and non-empty; subject and comment are checked as in the
        /// two-field overload.
        /// </summary>
        private bool VerifyTicket(string aEmail, string aSubject, string aComment, bool showError = false)
        {
            if (string.IsNullOrEmpty(aEmail))
            {
                if (showError)
                    DisplayError(I2.Loc.ScriptLocalization.Errors.zendeskEmailEmpty);
                return false;
            }

            if (aSubject == string.Empty)
            {
                if (showError)
                    DisplayError(I2.Loc.ScriptLocalization.Errors.zendeskSubjectEmpty);
                return false;
            }

            if (aComment == string.Empty)
            {
                if (showError)
                    DisplayError(I2.Loc.ScriptLocalization.Errors.zendeskDescriptionEmpty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks name, email, subject and comment in that order and stops at the first failure.
        /// </summary>
        private bool VerifyTicket(string aName, string aEmail, string aSubject, string aComment, bool showError = false)
        {
            if (string.IsNullOrEmpty(aName))
            {
                if (showError)
                    DisplayError(I2.Loc.ScriptLocalization.Errors.zendeskNameEmpty);
                return false;
            }


            if (string.IsNullOrEmpty(aEmail))
            {
                if (showError)
                    DisplayError(I2.Loc.ScriptLocalization.Errors.zendeskEmailEmpty);
                return false;
            }

            if (aSubject == string.Empty)
            {
                if (showError)
                    DisplayError(I2.Loc.ScriptLocalization.Errors.zendeskSubjectEmpty);
                return false;
            }

            if (aComment == string.Empty)
            {
                DisplayError(I2.Loc.ScriptLocalization.Errors.zendeskDescriptionEmpty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows the text in a notice popup with a single OK button whose action does nothing
        /// extra.
        /// </summary>
        private void DisplayError(string aText)
        {
            NoticeButtonData buttonData = NoticeButtonData.Factory.PositiveWithTickSetup(ButtonTextId.Ok, () => {  });
            var signal = new NoticePopup.Signal(aText, buttonData);

            _signalBus.Fire(signal);
        }

    }
}

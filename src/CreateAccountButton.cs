/*
 * Starts account creation from a UI callback and reports the outcome through signals.
 * CreateAccount asks the Gamesparks controller to create the account. Success clears the
 * "registered" preference and fires a view change to the account data loading state. Failure fires
 * a notice popup carrying the error. The isCreating flag blocks repeat requests until either
 * callback clears it.
 */
using CaldaNex.Control;
using CaldaNex.Data;
using CaldaNex.Data.Responses;
using CaldaNex.Data.Signals;
using CaldaNex.Data.UI;
using CaldaNex.Interfaces;
using CaldaNex.UI.Popup;
using TMPro;
using UnityEngine;
using Zenject;

public class CreateAccountButton : MonoBehaviour
{
    #region Injected Data

    private SignalBus _signalBus;
    private ICharacterController _characterController;
    private GamesparksController _gamesparksController;
    private IGameItemController _gameItemController;

    #endregion

    #region Serialized

    public TMP_InputField UsernameField;

    #endregion

    #region Private state

    private bool isCreating;

    #endregion

    #region Zenject

    [Inject]
    public void Construct(SignalBus signalBus, GamesparksController gamesparksController, ICharacterController characterController, IGameItemController gameItemController)
    {
        _signalBus = signalBus;
        _gameItemController = gameItemController;
        _characterController = characterController;
        _gamesparksController = gamesparksController;
    }

    #endregion

    #region UI Callbacks

    public void CreateAccount()
    {
        // The field's text is not passed to the request; an empty field only stops the call.
        if (string.IsNullOrEmpty(UsernameField.text))
        {
            return;
        }

        // An existing character name is logged as an error, but the request still goes ahead.
        if (!string.IsNullOrWhiteSpace(_characterController.Name))
        {
            Debug.LogError("User is creating account when they have an active account.");
        }
        
        if (isCreating)
        {
            return;
        }
        
        // Set before sending, so a second click before a callback returns early. If neither
        // callback ever runs, the flag stays true and blocks every later attempt.
        isCreating = true;
        
        _gamesparksController.CreatePlayerAccount(OnCreateAccountReceived, OnError);
    }

    #endregion

    #region Gamesparks Callbacks

    private void OnError(GSError error)
    {
        isCreating = false;
        
        _signalBus.Fire(new NoticePopup.Signal(ButtonTextId.Ok, error));
    }

    private void OnCreateAccountReceived(CreateAccountResponse response)
    {
        // Save writes the key removal to disk immediately.
        PlayerPrefs.DeleteKey("registered");
        PlayerPrefs.Save();

        _signalBus.Fire(new ChangeViewSignal(CaldaNex.States.AccountLoadData, null, false));
        
        isCreating = false;
    }

    #endregion
}

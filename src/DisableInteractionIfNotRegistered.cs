/*
 * Makes the attached Selectable interactable only while the player's email is verified. Construct
 * sets the first state from the injected PlayerEmail. Initialize subscribes to the
 * player-registered script message and Dispose removes that handler. Each message re-reads
 * verification through the account controller rather than the injected PlayerEmail. Updates arrive
 * only after Initialize has been called.
 */
using System;
using CaldaNex.Data;
using CaldaNex.Data.Player;
using CaldaNex.Interfaces;
using GameSparks.Api.Messages;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

[RequireComponent(typeof(Selectable))]
public class DisableInteractionIfNotRegistered : MonoBehaviour, IInitializable, IDisposable
{
    private IAccountManagementController _accountManagementController;
    
    [Inject]
    public void Construct(PlayerEmail playerEmail, IAccountManagementController accountManagementController)
    {
        _accountManagementController = accountManagementController;
        gameObject.GetComponent<Selectable>().interactable = playerEmail.IsVerified;
    }
    
    public void Initialize()
    {
        ScriptMessage_playerRegistered.Listener += OnRegisterMessageReceived;
    }

    public void Dispose()
    {
        ScriptMessage_playerRegistered.Listener -= OnRegisterMessageReceived;
    }

    private void OnRegisterMessageReceived(ScriptMessage_playerRegistered message)
    {
        // The message content is ignored; its arrival only triggers a fresh read of the verified
        // flag.
        gameObject.GetComponent<Selectable>().interactable = _accountManagementController.Account.PlayerDocument.PlayerEmail.IsVerified;
    }
}

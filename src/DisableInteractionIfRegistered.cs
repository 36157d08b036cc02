/*
 * Inverse of the not-registered variant: keeps the attached Selectable interactable only while the
 * player's email is not verified. Construct sets the first state from the injected PlayerEmail.
 * The player-registered script message, subscribed in Initialize and removed in Dispose, re-reads
 * verification through the account controller. Updates arrive only after Initialize.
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
public class DisableInteractionIfRegistered : MonoBehaviour, IInitializable, IDisposable
{
    private IAccountManagementController _accountManagementController;
    
    [Inject]
    public void Construct(PlayerEmail playerEmail, IAccountManagementController accountManagementController)
    {
        _accountManagementController = accountManagementController;
        gameObject.GetComponent<Selectable>().interactable = !playerEmail.IsVerified;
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
        // The message content is ignored; the state is recomputed from the account's verified
        // flag.
        gameObject.GetComponent<Selectable>().interactable = !_accountManagementController.Account.PlayerDocument.PlayerEmail.IsVerified;
    }
}

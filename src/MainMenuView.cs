/*
 * Sets up the main menu: it may show a versioned one-time notice popup, then loads the hangar
 * scene behind a loading panel and hands the squad's signature unit to the hangar's
 * HangarController. The loading panel signal fires true before the asynchronous scene load and
 * false in its callback, and that callback also fires the Lounge_Loaded tutorial signal and
 * populates the unit. IsLoadingCompleted is set only at the end of that chain. The popup version
 * last shown is kept in PlayerPrefs under popup_trigger, so the popup comes back only when the
 * localized version number increases.
 */
using EScene = CaldaNex.ScenesGlobals;
using CaldaNex.Control;
using CaldaNex.Data;
using CaldaNex.Data.FTUE;
using CaldaNex.Data.UI;
using CaldaNex.Hangar;
using CaldaNex.Interfaces;
using CaldaNex.UI;
using CaldaNex.UI.Popup;
using CaldaNex.View;
using CaldaNex.View.Common.Pilot;
using I2.Loc;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

public class MainMenuView : BaseView
{
    /// <summary>
    /// PlayerPrefs key holding the last notice-popup version that was shown.
    /// </summary>
    public const string PopupTriggerPersistentKey = "popup_trigger";
    private const string InitialPopupHeadline = "InitialPopupHeadline";
    private const string InitialPopupMessage = "InitialPopupMessage";

    private IFTUEController _ftueController;
    private ILocalizationController _localizationController;
    private IGameItemController _gameItemController;
    private ISquadController _squadController;
    private IAssetController _assetController;
    private IUpdateClientController _updateClientController;
    private GamesparksController _gamesparksController;
    private PilotVisual.Factory _pilotVisualFactory;
    private SignalBus _signalBus;
    private HangarController _hangarController;
    private PilotVisual _signatureUnitPilotVisual;
    private ICloudSyncController _cloudSyncController;
    [SerializeField]
    private RectTransform _pilotVisualParent;

    [Inject]
    public void Construct(ILocalizationController localizationController, IGameItemController gameItemController, ISquadController squadController, IAssetController assetController, GamesparksController gamesparksController, PilotVisual.Factory pilotVisualFactory, SignalBus signalBus, IFTUEController ftueController, IUpdateClientController updateClientController, ICloudSyncController cloudSyncController)
    {
        _ftueController = ftueController;
        _signalBus = signalBus;
        _localizationController = localizationController;
        _gameItemController = gameItemController;
        _squadController = squadController;
        _gamesparksController = gamesparksController;
        _assetController = assetController;
        _pilotVisualFactory = pilotVisualFactory;
        _updateClientController = updateClientController;
        _cloudSyncController = cloudSyncController;
    }

    public string helpURL = "";

    protected override void OnLoad(params object[] parameters)
    {
        CheckShowInitialPopup();
        _signalBus.Fire(new LoadingPanel.Signal(true));
        // The callback runs only after the hangar scene has loaded, so PopulateSignatureUnit can
        // look that scene up by build index.
        CheckLoadHangarScene(() =>
        {
            _signalBus.Fire(new LoadingPanel.Signal(false));
            _signalBus.Fire(new TutorialSignal(TutorialHooks.Lounge_Loaded, false));
            PopulateSignatureUnit();
        });
    }

    protected override void OnDispose()
    {
        // Destroys the signature pilot visual only if one has been assigned.
        if (_signatureUnitPilotVisual != null)
        {
            Destroy(_signatureUnitPilotVisual.gameObject);
        }
    }

    private void CheckShowInitialPopup()
    {
        // No popup while a tutorial is running; the version is not recorded either, so the popup
        // can still appear after the tutorial.
        if(_ftueController.TutorialIsInProgress)
        {
            return;
        }
        // A failed parse leaves popupVersion at 0, which cannot exceed the default of 0 used when
        // no key is stored, so the popup is skipped.
        int.TryParse(ScriptLocalization.Notices.InitialPopupVersion, out var popupVersion);
        var triggeredVersion = PlayerPrefs.HasKey(PopupTriggerPersistentKey) ? PlayerPrefs.GetInt(PopupTriggerPersistentKey) : 0;
        // Example: a localized version of 3 with 2 stored shows the popup and stores 3; a later
        // load with 3 stored returns here.
        if (popupVersion <= triggeredVersion)
        {
            return;
        }
        var data = NoticeButtonData.Factory.WithoutIconBlueSetup(ButtonTextId.Ok, () => { });
        var preparationBuild = _ftueController.HasShownFTUE(State);
        var headline = ScriptLocalization.Notices.InitialPopupHeadline; 
        var message = ScriptLocalization.Notices.InitialPopupMessage;

        _signalBus.Fire(new NoticePopup.Signal(headline, message, data, () => { }));
        // Saved at once so the shown version is written to disk now and not left to a later save.
        PlayerPrefs.SetInt(PopupTriggerPersistentKey, popupVersion);
        PlayerPrefs.Save();
    }

    private void PopulateSignatureUnit()
    {
        var unit = _squadController.CurrentSquad.SignatureUnit;
        
        // Both branches look up the controller the same way; a unit without a Guard passes null to
        // Initialize instead of the unit.
        if (unit.Guard != null)
        {
            var scene = SceneManager.GetSceneByBuildIndex((int)EScene.Hangar);
            // Expects the hangar scene's first root object to contain a HangarController; the
            // null-conditional call skips Initialize if none is found.
            _hangarController = scene.GetRootGameObjects()[0].GetComponentInChildren(typeof(HangarController)) as HangarController;
            _hangarController?.Initialize(unit, _updateClientController.NeedsRestart);
        }
        else
        {
            var scene = SceneManager.GetSceneByBuildIndex((int)EScene.Hangar);
            _hangarController = scene.GetRootGameObjects()[0].GetComponentInChildren(typeof(HangarController)) as HangarController;
            _hangarController?.Initialize(null, _updateClientController.NeedsRestart);
        }

        // Marks the view ready only after the hangar scene has loaded and the hangar has been
        // initialized.
        IsLoadingCompleted = true;
    }

    private void CheckLoadHangarScene(Action callback)
    {
        _assetController.LoadSceneAsync((int)EScene.Hangar, true, true, callback);
    }
}

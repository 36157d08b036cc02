/*
 * Zenject installer that wires a test scene around GameSparks. It first locates the "StaticCanvas"
 * and "GUI" objects, then binds the GameSparks prefab and controllers, the Zendesk and support
 * controllers, and the core view, coroutine, toaster, canvas and activity services. The canvases
 * must be found first because later bindings parent instances under the static canvas and read
 * canvas components from both objects. The view controller receives the container, the
 * TestGamesparks start state and the serialized views list through bindings scoped to
 * IViewController.
 */
using System.Collections.Generic;
using CaldaNex;
using CaldaNex.Control;
using CaldaNex.Data;
using CaldaNex.Interfaces;
using CaldaNex.UI.Toaster;
using CaldaNex.View;
using UnityEngine;
using Zenject;

public class GameSparksTestInstaller : MonoInstaller, IViewHolder
{
    public GameObject prefab;

    public CaldaNex.UI.Popup.NoticePopup noticePrefab;
    public GameObject sqlPrefab;
    public bool useAssetBundlesFromProjectFolder;

    public GameObject gameSparksUnity;
    string unitLoadoutResourcePath;
    private Transform staticCanvas;
    private Transform uiCanvas;

    public List<BaseView> views;
    /// <summary>
    /// Null when the serialized list is null; otherwise a read-only wrapper over the same list.
    /// </summary>
    public IReadOnlyCollection<BaseView> Views => views?.AsReadOnly();


    public override void InstallBindings()
    {
        // GameObject.Find returns null for a missing or inactive object, so reading .transform
        // then throws and installation stops.
        staticCanvas = GameObject.Find("StaticCanvas").transform;
        uiCanvas = GameObject.Find("GUI").transform;

        BindGameSparks();
        BindZendesk();
        BindCore();
        BindSignals();
    }
    

    private void BindSignals()
    {

    }
    
    private void BindCore()
    {
        Container.Bind<DiContainer>().FromInstance(Container).WhenInjectedInto<IViewController>();
        Container.Bind<IViewController>().To<ViewController>().AsSingle().NonLazy();
        // Creates the coroutine component on a new GameObject named "CoroutineHelper", parented
        // under this installer.
        Container.Bind<ICoroutineController>().To<CoroutineController>().FromNewComponentOnNewGameObject()
            .WithGameObjectName("CoroutineHelper").UnderTransform(transform).AsSingle();
        
        Container.Bind<PasswordValidation>()
            .AsSingle();
        Container.Bind<ScrollViewSizer>()
            .AsSingle();
        // Loaded from the Resources path and instantiated eagerly under the static canvas.
        Container.Bind<CaldaNex.UI.Toaster.Toaster>()
            .FromComponentInNewPrefabResource("UI/Toaster/Toaster").WithGameObjectName("Toaster").UnderTransform(staticCanvas).AsSingle().NonLazy();

        Container.Bind<StaticCanvas>().FromInstance(staticCanvas.GetComponent<StaticCanvas>()).AsSingle();
        Container.Bind<UiCanvas>().FromInstance(uiCanvas.GetComponent<UiCanvas>()).AsSingle();

        Container.BindInstance(States.TestGamesparks).WhenInjectedInto<CaldaNex.Interfaces.IViewController>();
        Container.BindInstance(views).WhenInjectedInto<CaldaNex.Interfaces.IViewController>();
        // IStateMachineController resolves to the same ViewController instance bound under
        // IViewController.
        Container.Bind<IStateMachineController>().FromResolveGetter<IViewController>(v => (IStateMachineController)v).NonLazy();
        
        
        // Without AsSingle, each injection into HandheldActivityController instantiates a new
        // blocker from the Resources prefab.
        Container.Bind<CaldaNex.UI.Popup.Blocker>().FromComponentInNewPrefabResource("UI/LoadingBlocker").UnderTransform(staticCanvas)
            .WhenInjectedInto<HandheldActivityController>();
        Container.Bind<HandheldActivityController>()
            .AsSingle().NonLazy();

    }

    private void BindGameSparks()
    {
        // GameSparks
        Container.Bind<GameSparksUnity>().FromComponentInNewPrefab(gameSparksUnity).WithGameObjectName("GameSparks")
            .UnderTransform(transform)
            .AsSingle();

        Container.Bind<CaldaNex.Control.GamesparksController>().AsSingle().NonLazy();
        Container.Bind<IGameItemController>().To<GameItemController>().AsSingle().NonLazy();
    }
    
    private void BindZendesk()
    {
        Container.Bind<IZendeskController>().To<ZendeskController>().AsSingle();
        Container.Bind<ISupportController>().To<SupportController>().AsSingle();
    }
}

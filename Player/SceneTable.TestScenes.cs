using System.Collections.Generic;
using CaldaNex;
using CaldaNex.UI.Popup;
using CaldaNex.View;
using CaldaNex.View.Battle;
using CaldaNex.View.Formation;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Player
{
    /// <summary>
    /// The scenes outside the build list, loaded by name: the editor's test scenes (GameSparks, battle
    /// overlays) and the "Loading" transition scene.
    /// </summary>
    public static partial class SceneTable
    {
        private static void RegisterTestScenes()
        {
            SceneManager.Register("GameSparksTest", GameSparksTestScene);
            SceneManager.Register("TestScene", TestScene);
            SceneManager.Register("Loading", LoadingScene);
            Resources.Register("UI/Toaster/Toaster", () => Prefab("Toaster", typeof(CaldaNex.UI.Toaster.Toaster)));
            Resources.Register("UI/LoadingBlocker", () => Prefab("LoadingBlocker", typeof(Blocker)));
            Resources.Register("UI/Components/FloatingText", () => Prefab("FloatingText", typeof(FloatingText)));
        }

        /// <summary>
        /// The GameSparks test scene: its own context with GameSparksTestInstaller, the canvases it finds
        /// by name, and its view list, the test view first.
        /// </summary>
        private static void GameSparksTestScene()
        {
            var context = new GameObject("SceneContext");
            var sceneContext = context.AddComponent<SceneContext>();
            var installer = context.AddComponent<GameSparksTestInstaller>();
            installer.gameSparksUnity = Prefab("GameSparksUnity", typeof(GameSparksUnity));
            GameObject view = Prefab("TestGamesparksView", typeof(BaseView));
            view.GetComponent<BaseView>().State = States.TestGamesparks;
            view.GetComponent<BaseView>().HeaderValue = Hidden();
            installer.views = new List<BaseView> { view.GetComponent<BaseView>() };
            sceneContext.Installers = new MonoInstaller[] { installer };
            Canvas("StaticCanvas").AddComponent<StaticCanvas>();
            Canvas("GUI").AddComponent<UiCanvas>();
        }

        /// <summary>The battle overlay test scene: TestSceneInstaller with the overlays' parent and a formation grid.</summary>
        private static void TestScene()
        {
            var context = new GameObject("SceneContext");
            var sceneContext = context.AddComponent<SceneContext>();
            var installer = context.AddComponent<TestSceneInstaller>();
            installer.parent = Canvas("Overlays");
            installer.formationGrid = new GameObject("FormationGrid").AddComponent<FormationGrid>();
            sceneContext.Installers = new MonoInstaller[] { installer };
        }

        /// <summary>
        /// The "Loading" transition scene, under the main scene's container: the loading screen's ident,
        /// ring, tips and version, and the doors whose animator reports DoorsClosed once shut.
        /// </summary>
        private static void LoadingScene()
        {
            var context = new GameObject("SceneContext");
            context.AddComponent<SceneContext>().ParentContractNames = new[] { MainContract };
            GameObject screen = Canvas("LoadingScreen");
            var loading = screen.AddComponent<LoadingSceneController>();
            // The scene's values: the ones the script's field initializers name, which Unity does not run for it.
            loading.fadeTime = 0.1f;
            loading.identFadeTime = 0.8f;
            loading.loadingFadeTime = 0.5f;
            loading.tipsFadeTime = 0.3f;
            loading.LoadTimePadding = 2f;
            loading.diposeDelay = 0.1f;

            GameObject doors = Child(screen, "Doors", typeof(Animator));
            var animation = new RuntimeAnimatorController { name = "LoadingDoors" };
            animation.AddState("LoadingDoor_AjarAnimation");
            animation.AddState("LoadingDoor_Closed").Behaviours.Add(ScriptableObject.CreateInstance<LoadingScene_DoorClosed>());
            animation.AddTransition("LoadingDoor_AjarAnimation", "Operate", "LoadingDoor_Closed");
            animation.AddTransition("LoadingDoor_Closed", "Operate", "LoadingDoor_AjarAnimation");
            loading.loadingAnimator = doors.GetComponent<Animator>();
            loading.loadingAnimator.runtimeAnimatorController = animation;

            loading.identObject = Child(screen, "Ident", typeof(CanvasGroup));
            loading.identCanvasGroup = loading.identObject.GetComponent<CanvasGroup>();
            loading.loadingObject = Child(screen, "Loading", typeof(CanvasGroup));
            loading.loadingCanvasGroup = loading.loadingObject.GetComponent<CanvasGroup>();
            loading.loadingCircle_Large = Child(loading.loadingObject, "Circle_Large", typeof(Image)).GetComponent<Image>();
            loading.loadingCircle_Small = Child(loading.loadingObject, "Circle_Small", typeof(Image)).GetComponent<Image>();
            loading.tipsObject = Child(screen, "Tips", typeof(CanvasGroup));
            loading.tipsCanvasGroup = loading.tipsObject.GetComponent<CanvasGroup>();
            loading.tipSublineText = Child(loading.tipsObject, "Subline", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            loading.tipText = Child(loading.tipsObject, "Tip", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            loading.versionText = Child(screen, "Version", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        }
    }
}

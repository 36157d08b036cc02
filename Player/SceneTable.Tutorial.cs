using System.Collections.Generic;
using System.IO;
using CaldaNex;
using CaldaNex.Control;
using CaldaNex.Data.FTUE;
using CaldaNex.UI;
using CaldaNex.UI.FTUE;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// The tutorial's assets and objects in the main scene (the order of its steps, the dialogue popup
    /// with its buttons), the debug tools the scene holds, and the battles under Resources "Battles".
    /// </summary>
    public static partial class SceneTable
    {
        /// <summary>The plainest tutorial: a dialogue in the Lounge and in the Dailies, then the tutorial battle.</summary>
        private static TutorialOrder Tutorial()
        {
            var order = Asset<TutorialOrder>("TutorialOrder");
            TutorialStepData battle = Step("Battle_Start", States.Lounge, TutorialHooks.Lounge_Loaded, TutorialHooks.Start_Battle, "FTUE/Battle");
            // Shows the dialogue's Battle button (its TutorialPopupTrigger) for this step.
            battle.OnActivationTrigger = TutorialHooks.Activate_Battle_Button;
            order.Steps = new[]
            {
                Feature("Welcome", ETutorialState.Type,
                    Step("Welcome_Lounge", States.Lounge, TutorialHooks.Lounge_Loaded, TutorialHooks.Continue, "FTUE/Welcome", "FTUE/Lounge")),
                Feature("Dailies", ETutorialState.Type,
                    Step("Dailies_Explain", States.Dailies, TutorialHooks.Dailies_Loaded, TutorialHooks.Continue, "FTUE/Dailies")),
                Feature("Battle", ETutorialState.FormationQuest,
                    battle,
                    Step("Battle_Play", States.Battle, TutorialHooks.Battle_Loaded, TutorialHooks.Battle_Completed)),
            };
            return order;
        }

        private static TutorialFeature Feature(string name, ETutorialState state, params TutorialStepData[] steps)
        {
            var feature = Asset<TutorialFeature>(name);
            feature.Step = state;
            feature.savePosition = true;
            feature.Steps = steps;
            return feature;
        }

        private static TutorialStepData Step(string name, States state, TutorialHooks activate, TutorialHooks complete, params string[] dialogue)
        {
            var step = Asset<TutorialStepData>(name);
            step.State = state;
            step.TriggerToActivate = activate;
            step.CompletionTrigger = complete;
            var lines = new List<DialoguePopup.Signal.Payload>();
            foreach (string term in dialogue) lines.Add(new DialoguePopup.Signal.Payload { textTerm = term, showContinue = true });
            step.Dialogue = lines.ToArray();
            return step;
        }

        /// <summary>
        /// The dialogue popup: a tap on it shows the next line; its Skip button skips the tutorial,
        /// its Battle button, shown from the hook that activates it to the battle's start, starts the
        /// tutorial battle. Each button reports its clicks.
        /// </summary>
        private static void DialoguePopup(GameObject parent)
        {
            GameObject go = Child(parent, "DialoguePopup", typeof(Image), typeof(Button), typeof(DialoguePopup));
            var popup = go.GetComponent<DialoguePopup>();
            go.GetComponent<Button>().onClick.AddListener(popup.TryShowNextDialogue);
            Reported(go, "DialogueNext");
            Set(popup, "_partialComponent", DialogueComponent<CompactDialogueComponent>(go, "Compact"));
            Set(popup, "_fullComponent", DialogueComponent<FullDialogueComponent>(go, "Full"));
            Reported(Child(go, "Skip", typeof(Image), typeof(FusionButton), typeof(SkipTutorialButton)), "SkipTutorial");
            GameObject battle = Child(go, "Battle", typeof(Image), typeof(Button), typeof(TutorialStartBattle), typeof(Canvas));
            battle.GetComponent<Button>().onClick.AddListener(battle.GetComponent<TutorialStartBattle>().OnClick);
            Reported(battle, "TutorialBattle");
            battle.SetActive(false);
            var trigger = battle.AddComponent<TutorialPopupTrigger>();
            var onActivation = new TutorialPopupTrigger.PopupTriggerAction();
            onActivation.AddListener(battle.SetActive);
            Set(trigger, "OnActivation", onActivation);
            Set(trigger, "canvas", battle.GetComponent<Canvas>());
            Set(trigger, "ActivationString", TutorialHooks.Activate_Battle_Button);
            Set(trigger, "CompletonString", TutorialHooks.Start_Battle);
            Set(trigger, "HoleInBackground", battle.transform);
            Set(trigger, "_boarderPrefab", Prefab("TutorialBorder"));
            Bound(trigger);
            Bound(popup);
        }

        private static T DialogueComponent<T>(GameObject popup, string name) where T : DialogueComponent
        {
            GameObject go = Child(popup, name, typeof(T));
            go.SetActive(false);
            GameObject text = Child(go, "Text", typeof(TextMeshProUGUI), typeof(Localize));
            Set(go.GetComponent<T>(), "_chatText", text.GetComponent<Localize>());
            return go.GetComponent<T>();
        }

        private static void Reported(GameObject button, string id)
        {
            Set(button.AddComponent<ButtonClickReporter>(), "_id", id);
        }

        /// <summary>
        /// The debug tools the main scene holds: the tutorial test panel, a debug battle from Resources
        /// "Battles" and the time scale keys.
        /// </summary>
        private static void DebugTools(GameObject staticCanvas)
        {
            GameObject panel = Child(staticCanvas, "TutorialTestPanel", typeof(TutorialTestPanel));
            var test = panel.GetComponent<TutorialTestPanel>();
            Set(test, "_inProgress", Child(panel, "InProgress", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Set(test, "_lastSignal", Child(panel, "LastSignal", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Child(panel, "Skip", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(test.Skip);
            Bound(test);

            GameObject battle = Child(staticCanvas, "DebugBattle", typeof(DebugBattle));
            var debugBattle = battle.GetComponent<DebugBattle>();
            debugBattle.BattleID = "tutorial_battle";
            Set(debugBattle, "_dropdown", Child(battle, "Battles", typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>());
            Child(battle, "Start", typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(debugBattle.StartDebugBattle);

            new GameObject("TimeScale", typeof(TimeScale));
        }

        /// <summary>The hangar's equipment camera, on while the Equipment view is open.</summary>
        internal static void HangarCameras(GameObject hangarScene)
        {
            GameObject go = new GameObject("GuardHangar_VirtualCameraController");
            go.transform.SetParent(hangarScene.transform, false);
            go.SetActive(false);
            var cameras = go.AddComponent<GuardHangar_VirtualCameraController>();
            cameras.equipmentCameraObject = new GameObject("EquipmentCamera");
            cameras.equipmentCameraObject.transform.SetParent(go.transform, false);
            go.SetActive(true);
        }

        /// <summary>Registers every battle file beside the program under Resources "Battles/name".</summary>
        private static void Battles()
        {
            string folder = Path.Combine(System.AppContext.BaseDirectory, "Battles");
            if (!Directory.Exists(folder)) return;
            foreach (string file in Directory.GetFiles(folder, "*.json"))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                Resources.Register("Battles/" + name, () => new TextAsset(File.ReadAllText(file)) { name = name });
            }
        }
    }
}

/*
 * Drives the Lounge's mission screens through the running game and checks the results in the
 * views, the mission controller and the server event keys the game logged. Each test starts a
 * fresh game with Lounge, taps scene paths with game.Run and polls with Engine.RunUntil. Views are
 * opened by their menu tile, or awaited when a notice leads to them, and their private fields are
 * read by reflection through Field. Sent must be called before the taps it should record, because
 * it only sees log lines from its subscription on. Cards reads the tiles under a view's container
 * field, while Nodes reads them under a scene path and yields none while that path cannot be
 * found.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CaldaNex.Control;
using CaldaNex.Data.Missions;
using CaldaNex.Data.Signals;
using CaldaNex.Interfaces;
using CaldaNex.UI.FTUE;
using CaldaNex.View.Challenges;
using CaldaNex.View.Missions;
using CaldaNex.View.QuestLine;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace CaldaNex.Tests
{
    /// <summary>Daily and general tasks, daily challenges and quest lines, from the Lounge.</summary>
    public class MissionTests
    {
        /// <summary>
        /// Scene path of the scroll content holding the quests of the open quest line; a tile is
        /// addressed by appending MenuTileContainer(Clone)[n], its index in the list.
        /// </summary>
        private const string Quests = "QuestLines/QuestLinesView/QuestsContainer/QuestsList/Viewport/Content";
        /// <summary>
        /// Scene path of the content listing the quest lines themselves, whose tiles are addressed
        /// the same way.
        /// </summary>
        private const string Lines = "QuestLines/QuestLinesView/QuestLinesContainer/QuestLinesList/Viewport/Content";

        [Fact]
        public void DailiesCollectATaskTheProgressRewardAndAutoCompleteTheOtherThenTheCompensationNoticeLeadsToGeneralTasks()
        {
            var game = Lounge();
            List<string> sent = Sent();
            var dailies = (DailiesView)Open(game, States.Dailies);
            var detail = Field<EventCard>(dailies, "_detailedCard");
            // The detailed card only fills once the view's data has arrived, so the test polls for
            // it; the first task shown is 101.
            Assert.True(Engine.RunUntil(() => detail.Task != null, 300));
            Assert.Equal(101, detail.Task.TaskId);

            // Collecting 101 moves the detailed card on to task 102, while the 101 card stays in
            // the list and is marked collected.
            game.Run("tap Dailies/DailiesView/_detailedCard/_collectButton");
            Assert.True(Engine.RunUntil(() => detail.Task.TaskId == 102, 300));
            Assert.True(Cards<EventCard>(dailies, "_taskContainer").Single(c => c.Task.TaskId == 101).Task.Collected);

            // The progression reward: once it is taken, its button's label switches to the
            // Collected term.
            game.Run("tap Dailies/DailiesView/_collectRewardButton");
            Assert.True(Engine.RunUntil(() => Field<Localize>(dailies, "_collectRewardLabel").Term == "Common/Button/Collected", 300));

            // Auto-completing 102 first opens a confirmation panel showing the cost, 10, and only
            // its Confirm button goes on.
            game.Run("tap Dailies/DailiesView/_autoCompleteButtonRectTransform");
            Assert.True(Field<RectTransform>(dailies, "_autoCompleteRectTransform").gameObject.activeSelf);
            Assert.Equal("10", Field<TextMeshProUGUI>(dailies, "_autoCompleteCostLabel").text);
            game.Run("tap Dailies/DailiesView/_autoCompleteRectTransform/Confirm");
            // After confirming, task 102 is complete, its label reads the full progress 1/1 and
            // its collect button shows, so it can be collected like any other task.
            Assert.True(Engine.RunUntil(() => detail.Task.Complete, 300));
            Assert.Equal("1/1", Field<TextMeshProUGUI>(detail, "_progressLabel").text);
            Assert.True(Field<UnityEngine.UI.Button>(detail, "_collectButton").gameObject.activeSelf);

            // The push is sent only once the game is idle, and five frames let the notice appear;
            // its center button leads to the general tasks view.
            Assert.True(Engine.RunUntil(Game.Idle, 300));
            game.Run("push COMPENSATION_WARNING_MESSAGE", "frames 5");
            Assert.Contains("\"A task with your compensation waits in the general tasks.\"", game.Touch.Screen());
            game.Run("tap StaticCanvas/Popups/NoticePopup(Clone)/_centerButton/Button");
            var general = (GeneralTasksView)Wait(game, States.GeneralTasks);
            var generalDetail = Field<EventCard>(general, "_detailedCard");
            // The null-conditional is needed because the general detail card may still be empty
            // when polling starts.
            Assert.True(Engine.RunUntil(() => generalDetail.Task?.TaskId == 201, 300));
            game.Run("tap GeneralTasks/GeneralTasksView/_detailedCard/_collectButton");
            Assert.True(Engine.RunUntil(() => generalDetail.Task.Collected, 300));

            // Only the collect and auto-complete keys are compared, in order: the daily task, the
            // progression reward, the auto-complete, then general task 201, which reuses
            // COLLECT_TASK_REWARD.
            Assert.Equal(new[] { "COLLECT_TASK_REWARD", "COLLECT_DAILY_REWARD", "AUTOCOMPLETE_DAILY_TASK", "COLLECT_TASK_REWARD" },
                sent.Where(k => k.StartsWith("COLLECT") || k.StartsWith("AUTOCOMPLETE")));
        }

        [Fact]
        public void ChallengesCollectOnceAcceptIntoTheFormationWithAReservationAndCompleteByPush()
        {
            var game = Lounge();
            List<string> sent = Sent();
            var view = (ChallengesView)Open(game, States.Challenges);
            var detail = Field<ChallengeCard>(view, "_detailedCard");
            Assert.True(Engine.RunUntil(() => detail.Challenge != null, 300));
            // Challenge 2 is the one shown first in the detailed card.
            Assert.Equal(2, detail.Challenge.challengeId);

            game.Run("tap Challenges/ChallengesView/_detailedCard/_collectButton");
            Assert.True(Engine.RunUntil(() => detail.Challenge.isCollected, 300));
            // Collecting again is the mistake: the card sends nothing for a collected challenge.
            game.Run("tap Challenges/ChallengesView/_detailedCard/_collectButton");
            // Thirty frames give a second request time to reach sent before the test checks that
            // exactly one collect was sent.
            Engine.Frames(30);
            Assert.Single(sent, "COLLECT_DAILY_CHALLENGE_REWARD");

            // Tapping the card in the holder shows challenge 1 in the detailed card, and accepting
            // it switches to Formation.
            game.Run("tap Challenges/ChallengesView/_cardHolder/ChallengeCard(Clone)/_button");
            Assert.Equal(1, detail.Challenge.challengeId);
            game.Run("tap Challenges/ChallengesView/_detailedCard/_acceptChallengeButton");
            Wait(game, States.Formation);
            // The accept leaves a battle reservation for challenge 1 that is not a quest challenge
            // and carries a reservation id.
            var reservation = Resolve<IBattleController>().BattleReservationData;
            Assert.Equal(1, reservation.ChallengeId);
            Assert.False(reservation.IsQuestChallenge);
            Assert.False(string.IsNullOrEmpty(reservation.reservationID));

            var missions = Resolve<IMissionController>();
            // Nothing is collectible at this point, because 2 was collected and 1 is not complete;
            // the CHALLENGE_COMPLETE push makes one collectible.
            Assert.Equal(0, missions.CollectibleDailyChallenges);
            game.Run("push CHALLENGE_COMPLETE");
            Assert.True(Engine.RunUntil(() => missions.CollectibleDailyChallenges == 1, 30));
        }

        [Fact]
        public void QuestLinesJoinWithItsDialogueCollectUnlockAndGoToTheQuestsBattle()
        {
            var game = Lounge();
            List<string> sent = Sent();
            var view = (QuestLinesView)Open(game, States.QuestLines);
            // Both quest lines must be listed before the first tile can be tapped.
            Assert.True(Engine.RunUntil(() => Nodes<QuestLineNode>(Lines).Count == 2, 300));

            // Joining the first line shows its quests under its name, Scrap Run, and opens its
            // dialogue at the term checked below.
            game.Run($"tap {Lines}/MenuTileContainer(Clone)[0]/QuestLineNode(Clone)/_joinButtonGameObject");
            Assert.True(Engine.RunUntil(() => Field<TextMeshProUGUI>(view, "_questsHeadlineName").text == "Scrap Run", 300));
            var dialogue = Touch("StaticCanvas/DialoguePopup").GetComponent<DialoguePopup>();
            Assert.Equal("Dialogue/QuestLine/1#0#0#1", Field<Localize>(Field<DialogueComponent>(dialogue, "_fullComponent"), "_chatText").Term);
            // Two taps step through and close the dialogue, after which the joined line's single
            // quest offers Unlock.
            game.Run("tap StaticCanvas/DialoguePopup", "tap StaticCanvas/DialoguePopup");
            Assert.False(dialogue.gameObject.activeSelf);
            Assert.True(Field<GameObject>(Nodes<QuestNode>(Quests).Single(), "_unlockButtonGameObject").activeSelf);

            game.Run("tap QuestLines/QuestLinesView/QuestsContainer/Back");
            Assert.True(Engine.RunUntil(() => Nodes<QuestLineNode>(Lines).Count == 2, 300));
            // The second line is viewed, not joined, and lists two quests; once the first is
            // collected, the second offers Unlock.
            game.Run($"tap {Lines}/MenuTileContainer(Clone)[1]/QuestLineNode(Clone)/_viewButtonGameObject");
            Assert.True(Engine.RunUntil(() => Nodes<QuestNode>(Quests).Count == 2, 300));
            game.Run($"tap {Quests}/MenuTileContainer(Clone)[0]/QuestNode(Clone)/_collectButtonGameObject");
            Assert.True(Engine.RunUntil(() => Field<GameObject>(Nodes<QuestNode>(Quests)[0], "_collectedButtonGameObject").activeSelf, 300));
            Assert.True(Field<GameObject>(Nodes<QuestNode>(Quests)[1], "_unlockButtonGameObject").activeSelf);

            // Unlocking the second quest shows its Go button and opens the dialogue again at that
            // quest's term, which one tap dismisses.
            game.Run($"tap {Quests}/MenuTileContainer(Clone)[1]/QuestNode(Clone)/_unlockButtonGameObject");
            Assert.True(Engine.RunUntil(() => Field<GameObject>(Nodes<QuestNode>(Quests)[1], "_goButtonGameObject").activeSelf, 300));
            Assert.Equal("Dialogue/QuestLine/2#1#0#1", Field<Localize>(Field<DialogueComponent>(dialogue, "_fullComponent"), "_chatText").Term);
            game.Run("tap StaticCanvas/DialoguePopup");

            game.Run($"tap {Quests}/MenuTileContainer(Clone)[1]/QuestNode(Clone)/_goButtonGameObject");
            Wait(game, States.Formation);
            var reservation = Resolve<IBattleController>().BattleReservationData;
            Assert.True(reservation.IsQuestChallenge);
            Assert.Equal(2, reservation.QuestLineId);
            // The four keys are compared in the order they were sent, with every other key
            // filtered out.
            Assert.Equal(new[] { "JOIN_QUESTLINE", "CLOSE_QUEST", "UNLOCK_QUEST", "ACCEPT_CHALLENGE" },
                sent.Where(k => k is "JOIN_QUESTLINE" or "CLOSE_QUEST" or "UNLOCK_QUEST" or "ACCEPT_CHALLENGE"));
        }

        [Fact]
        public void WhatCanBeCollectedIsWhatIsCompleteAndNotYetCollected()
        {
            var game = Lounge();
            var missions = Resolve<IMissionController>();

            Assert.Equal(1, missions.CollectibleDailyTasks);
            Assert.Equal(1, missions.CollectibleTaskRewards);
            Assert.Equal(1, missions.CollectibleGeneralTasks);
            Assert.Equal(1, missions.CollectibleDailyChallenges);
            Assert.Equal(1, missions.AllCollectibleQuests);
            Assert.Equal(1, missions.GetCollectibleQuests(2));
            Assert.Equal(0, missions.GetCollectibleQuests(1));

            // Collects task 101, general task 201 and challenge 2 through the controller directly;
            // polling on the challenge count waits for the answers before the other counts are
            // read.
            missions.CollectTask(101);
            missions.CollectTask(201);
            missions.CollectChallengeReward(2);
            Assert.True(Engine.RunUntil(() => missions.CollectibleDailyChallenges == 0, 300));
            Assert.Equal(0, missions.CollectibleDailyTasks);
            Assert.Equal(0, missions.CollectibleGeneralTasks);
            // The progression reward counts once enough daily tasks are complete, collected or not.
            Assert.Equal(1, missions.CollectibleTaskRewards);
        }

        [Fact]
        public void ProgressFromTheServerOverwritesTasksAndQuestsAndACompletedTaskShowsFullProgress()
        {
            var game = Lounge();
            var dailies = (DailiesView)Open(game, States.Dailies);
            // Both task cards must be listed so that the card for 102 exists when the signal
            // arrives.
            Assert.True(Engine.RunUntil(() => Cards<EventCard>(dailies, "_taskContainer").Count == 2, 300));
            var missions = Resolve<IMissionController>();

            // Fires the progress signal directly on the SignalBus, marking 102 complete while
            // reporting progress 0; one frame lets the card redraw.
            Resolve<SignalBus>().Fire(new MissionProgressChangedSignal
            {
                dailyTaskUpdated = new[] { new TaskModifiedPayload { TaskId = 102, Progress = 0, IsTaskCompleted = true } }
            });
            Engine.Frames(1);

            // Although the payload says 0, the completed card shows 1/1 and its collect button;
            // tasks 101 and 102 now both count as collectible, making 2.
            EventCard card = Cards<EventCard>(dailies, "_taskContainer").Single(c => c.Task.TaskId == 102);
            Assert.True(card.Task.Complete);
            Assert.Equal("1/1", Field<TextMeshProUGUI>(card, "_progressLabel").text);
            Assert.True(Field<UnityEngine.UI.Button>(card, "_collectButton").gameObject.activeSelf);
            Assert.Equal(2, missions.CollectibleDailyTasks);

            Resolve<SignalBus>().Fire(new MissionProgressChangedSignal
            {
                QuestObjectiveUpdated = new[] { new QuestModifiedPayload { QuestLineId = 2, QuestId = 3, Progress = 1, IsQuestComplete = true } }
            });
            // The quest is read back right after Fire, with no frame stepped, so the controller
            // has to apply the update during Fire.
            QuestData quest = missions.GetQuestsOfQuestLine(2).Single(q => q.Id == 3);
            Assert.Equal(1, quest.Progress);
            Assert.True(quest.IsComplete);
            // Complete but not yet unlocked: only the line's other quest, open and complete, can be collected.
            Assert.Equal(1, missions.GetCollectibleQuests(2));
        }

        /// <summary>
        /// Starts a fresh game and returns once the Lounge shows and no Blocker is left, allowing
        /// 600 for the blockers to go.
        /// </summary>
        private static Game Lounge()
        {
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge));
            // As a player waits for the Lounge's requests, whose blocker covers the screen.
            Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType<CaldaNex.UI.Popup.Blocker>().Length == 0, 600));
            return game;
        }

        /// <summary>Taps the view's menu tile in the Lounge.</summary>
        private static CaldaNex.View.BaseView Open(Game game, States state)
        {
            // Finds, among the SwitchState components under the Lounge tiles, the first whose
            // targetState is the wanted state, taps its object, then waits for that state.
            Player.Touchscreen.Tap(Touch("Lounge/MainMenuView/Tiles").GetComponentsInChildren<SwitchState>().First(s => s.targetState == state).gameObject);
            return Wait(game, state);
        }

        private static CaldaNex.View.BaseView Wait(Game game, States state)
        {
            Assert.True(game.WaitFor(state, 300));
            // Returns the view of the state just reached; callers cast it to the view type they
            // expect.
            return game.View;
        }

        private static T Resolve<T>()
        {
            // Resolves from the SceneContext at the root of the Static scene, so the tests see
            // that container's bindings.
            GameObject context = SceneManager.GetSceneByName("Static").GetRootGameObjects().First(g => g.name == "SceneContext");
            return context.GetComponent<SceneContext>().Container.Resolve<T>();
        }

        /// <summary>The event keys the game server answers from now on.</summary>
        private static List<string> Sent()
        {
            var sent = new List<string>();
            Application.logMessageReceived += (text, trace, type) =>
            {
                // Takes the first word after the 12-character prefix, so "GameServer: CLOSE_QUEST
                // {…}" adds CLOSE_QUEST.
                if (text.StartsWith("GameServer: ")) sent.Add(text.Substring(12).Split(' ')[0]);
            };
            return sent;
        }

        private static GameObject Touch(string path)
        {
            return Player.Touchscreen.Find(path);
        }

        private static List<T> Cards<T>(Component view, string container) where T : Component
        {
            // Returns the active components of type T under the RectTransform the view keeps in
            // the named field, in hierarchy order.
            return Field<RectTransform>(view, container).GetComponentsInChildren<T>().ToList();
        }

        /// <summary>The tiles of a shown list, in order; none while the list is hidden.</summary>
        private static List<T> Nodes<T>(string content) where T : Component
        {
            // A lookup that throws ArgumentException, as for a list not on screen, yields an empty
            // list, so a RunUntil polling on the count keeps waiting instead of failing.
            try
            {
                return Touch(content).GetComponentsInChildren<T>().ToList();
            }
            catch (System.ArgumentException)
            {
                return new List<T>();
            }
        }

        private static T Field<T>(object owner, string name)
        {
            // Walks from the runtime type up through its base types with DeclaredOnly, because
            // GetField does not return private fields declared on a base class; the first match
            // wins, and a name found nowhere throws MissingFieldException.
            for (System.Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(owner);
            }
            throw new System.MissingFieldException(owner.GetType().Name, name);
        }
    }
}

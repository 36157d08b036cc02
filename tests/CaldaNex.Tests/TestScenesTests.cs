using System.Collections.Generic;
using CaldaNex.Control;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CaldaNex.Tests
{
    /// <summary>The scenes outside the build list, loaded by name.</summary>
    public class TestScenesTests
    {
        /// <summary>
        /// The "Loading" scene over the running game: the ring fills to 100 over LoadTimePadding, the
        /// doors' DoorsClosed opens SceneViewController.stateToLoad, then the scene unloads itself.
        /// </summary>
        [Fact]
        public void LoadingSceneFillsTheRingOpensTheStateToLoadAndUnloadsItself()
        {
            var game = new Game();
            Assert.True(game.WaitFor(States.Lounge));
            var exceptions = new List<string>();
            Application.logMessageReceived += (text, stack, type) =>
            {
                if (type == LogType.Exception) exceptions.Add(text);
            };
            Backend.Main.Resolve<SceneViewController>().stateToLoad = States.Settings;

            SceneManager.LoadScene("Loading", LoadSceneMode.Additive);
            Engine.Step();
            var loading = Object.FindObjectOfType<LoadingSceneController>();
            var fills = new List<float>();
            Engine.RunUntil(() =>
            {
                if (loading) fills.Add(loading.loadingCircle_Large.fillAmount);
                return !SceneManager.GetSceneByName("Loading").isLoaded;
            }, 300);

            Assert.Empty(exceptions);
            Assert.False(SceneManager.GetSceneByName("Loading").isLoaded);
            Assert.Equal(States.Settings, game.View.State);
            // From 0 to full in LoadTimePadding (2 s): about 60 frames of 1/30 s.
            int empty = fills.IndexOf(0f);
            Assert.InRange(fills.IndexOf(1f, empty) - empty, 58, 62);
        }
    }
}

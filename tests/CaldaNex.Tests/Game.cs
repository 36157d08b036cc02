using System;
using System.IO;
using System.Linq;
using CaldaNex;
using CaldaNex.View;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CaldaNex.Tests
{
    /// <summary>The game booted as Player boots it, in a fresh data folder, and driven by its frames and touch commands.</summary>
    public sealed class Game
    {
        public readonly Touchscreen Touch = new Touchscreen(new StringWriter());

        /// <summary>Unless told otherwise, the player has already seen the Lounge's first-run notice (version 1 of the language sheet).</summary>
        public Game(string data = null, bool noticeSeen = true)
        {
            Data = data ?? Path.Combine(Path.GetTempPath(), "caldanex-test-" + Guid.NewGuid().ToString("N"));
            Boot.Start(Data);
            if (noticeSeen) PlayerPrefs.SetInt(MainMenuView.PopupTriggerPersistentKey, 1);
        }

        public string Data { get; }

        /// <summary>The view that is shown, or null.</summary>
        public BaseView View
        {
            get
            {
                for (int i = 0; i < SceneManager.sceneCount; i++)
                {
                    BaseView view = SceneManager.GetSceneAt(i).GetRootGameObjects()
                        .Select(g => g.GetComponentInChildren<BaseView>()).FirstOrDefault(v => v != null);
                    if (view != null) return view;
                }
                return null;
            }
        }

        /// <summary>Runs frames until the view of that state is shown and (unless a loading view may pass behind it) the loading blocker is gone; false if not within the frames given.</summary>
        public bool WaitFor(States state, int frames = 1500, bool blocked = false)
        {
            return Engine.RunUntil(() => View != null && View.State == state && (blocked || Idle()), frames);
        }

        /// <summary>Whether the loading blocker, which takes every touch while requests are out, is gone.</summary>
        public static bool Idle()
        {
            return UnityEngine.Object.FindObjectOfType<UI.Popup.Blocker>() == null;
        }

        public void Run(params string[] commands)
        {
            foreach (string c in commands) Touch.Run(c);
        }
    }
}

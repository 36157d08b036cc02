using System.IO;
using System.Linq;
using CaldaNex.Data.Signals;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Zenject;

namespace CaldaNex.Tests
{
    public class ScratchBattle
    {
        private readonly ITestOutputHelper _out;
        public ScratchBattle(ITestOutputHelper o) { _out = o; }

        [Fact]
        public void Explore()
        {
            var log = new StringWriter();
            Application.logMessageReceived += (c, s, t) => { if (t != LogType.Log || c.StartsWith("GameServer")) log.WriteLine(t + " " + c + (t == LogType.Exception ? "\n" + s : "")); };
            var game = new Game();
            game.WaitFor(States.Login, 600);
            game.Run("send Login/LoginView CreateAccount");
            game.WaitFor(States.Lounge, 3000);
            var bus = Object.FindObjectsOfType<SceneContext>().First(c => c.ContractNames.Contains("Main")).Container.Resolve<SignalBus>();
            bus.Fire(new ChangeViewSignal(States.Arena));
            game.WaitFor(States.Arena, 600);
            Engine.Frames(100);
            game.Run("tap Arena/ArenaView/BattleLog");
            Engine.Frames(10);
            var screen0 = new StringWriter();
            new Player.Touchscreen(screen0).Run("screen");
            _out.WriteLine(screen0.ToString());
            game.Run("send Arena/BattleSummaryPopup/_holder/BattleSummaryEntry(Clone) Replay");
            game.WaitFor(States.Battle, 600);
            Engine.Frames(300);
            var screen = new StringWriter();
            new Player.Touchscreen(screen).Run("screen");
            _out.WriteLine(log.ToString());
            _out.WriteLine(screen.ToString());
        }
    }
}

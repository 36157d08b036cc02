/*
 * Keeps the battle playback controller and the battle controller it receives by injection. When
 * the view is disposed, it unloads the battle from the playback controller first and then from the
 * battle controller.
 */
using CaldaNex.Data.Battle;
using CaldaNex.Interfaces;
using CaldaNex.View;
using Opencoding.Console;
using UnityEngine;
using Zenject;

public class DefeatView : BaseView
{
    private IBattlePlaybackController _battlePlaybackController;
    private IBattleController _battleController;

    [Inject]
    public void Construct(IBattlePlaybackController battlePlaybackController
                        , IBattleController         battleController)
    {
        _battleController = battleController;
        _battlePlaybackController = battlePlaybackController;
    }

    protected override void OnDispose()
    {
        _battlePlaybackController.UnloadBattle();
        _battleController.UnloadBattle();
    }
}

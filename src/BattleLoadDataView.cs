/*
 * A view with no injected dependencies and no disposal work, because its injection hook and
 * dispose override are both empty.
 */
using CaldaNex;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Squads;
using CaldaNex.Interfaces;
using CaldaNex.View;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class BattleLoadDataView : BaseView
{
    [Inject]
    public void Construct()
    {

    }

    protected override void OnDispose()
    {

    }
}

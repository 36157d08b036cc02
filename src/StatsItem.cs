/*
 * A component holding one stat value text, with a nested Zenject factory type for creating
 * instances.
 */
using CaldaNex.Data.Localization;
using CaldaNex.Interfaces;
using TMPro;
using UnityEngine;
using Zenject;

public class StatsItem : UnityEngine.MonoBehaviour
{ 
    public TMPro.TextMeshProUGUI StatValue;

    public class Factory : Zenject.Factory<StatsItem>
    {
    }
}

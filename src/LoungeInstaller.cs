/*
 * Zenject installer for the lounge whose InstallBindings registers no bindings.
 */
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

public class LoungeInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
    }
}

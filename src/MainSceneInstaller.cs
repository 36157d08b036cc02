/*
 * Binds the assigned static canvas RectTransform so that only NoticePopup receives it.
 */
using CaldaNex.UI.Popup;
using UnityEngine;
using Zenject;

public class MainSceneInstaller : MonoInstaller
{
    public RectTransform staticCanvas;
    public Transform guiCanvas;

    public override void InstallBindings()
    {
        Container.Bind<RectTransform>().FromInstance(staticCanvas).WhenInjectedInto<NoticePopup>()
            .NonLazy();
    }
}

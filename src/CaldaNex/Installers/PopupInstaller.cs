/*
 * Registers nine popup, toaster and tooltip types with Zenject in three passes. First, each type
 * gets a factory that takes that type's Signal, instantiates its prefab and returns the component.
 * Second, each type gets a single Manager that is created at container start instead of on first
 * request. Third, a Transform binding to Parent is set up that only those managers receive.
 */
using CaldaNex.UI.Popup;
using CaldaNex.UI.Toaster;
using CaldaNex.UI.Tooltip;
using CaldaNex.View.Equipment;
using UnityEngine;
using Zenject;

namespace CaldaNex.Installers
{
  public class PopupInstaller : MonoInstaller
  {
    /// <summary>
    /// A shared Transform handed to every manager. The WhenInjectedInto conditions stop it from
    /// answering other Transform requests in the container.
    /// </summary>
    public RectTransform Parent;

    public GameObject ToasterPrefab;
    public GameObject NoticePopupPrefab;
    public GameObject TooltipPrefab;
    public GameObject RewardPopupPrefab;
    public GameObject ItemInfoPopupPrefab;
    public GameObject ItemShortInfoPopupPrefab;
    public GameObject DismantlePopupPrefab;
    public GameObject LevelingPopupPrefab;
    public GameObject FullRewardsPopupPrefab;

    public override void InstallBindings()
    {
      BindFactories();
      BindManagers();
      BindParents();
    }

    private void BindFactories()
    {
      // FromComponentInNewPrefab instantiates the prefab on each Create call and returns the bound
      // component found on the new object.
      Container.BindFactory<Toaster.Signal, Toaster, Toaster.Factory>().FromComponentInNewPrefab(ToasterPrefab);
      Container.BindFactory<NoticePopup.Signal, NoticePopup, NoticePopup.Factory>().FromComponentInNewPrefab(NoticePopupPrefab);
      Container.BindFactory<Tooltip.Signal, Tooltip, Tooltip.Factory>().FromComponentInNewPrefab(TooltipPrefab);
      Container.BindFactory<RewardPopup.Signal, RewardPopup, RewardPopup.Factory>().FromComponentInNewPrefab(RewardPopupPrefab);
      Container.BindFactory<ItemInfoPopup.Signal, ItemInfoPopup, ItemInfoPopup.Factory>().FromComponentInNewPrefab(ItemInfoPopupPrefab);
      Container.BindFactory<ItemShortInfoPopup.Signal, ItemShortInfoPopup, ItemShortInfoPopup.Factory>().FromComponentInNewPrefab(ItemShortInfoPopupPrefab);
      Container.BindFactory<DismantlePopup.Signal, DismantlePopup, DismantlePopup.Factory>().FromComponentInNewPrefab(DismantlePopupPrefab);
      Container.BindFactory<LevelingPopup.Signal, LevelingPopup, LevelingPopup.Factory>().FromComponentInNewPrefab(LevelingPopupPrefab);
      Container.BindFactory<FullRewardsPopup.Signal, FullRewardsPopup, FullRewardsPopup.Factory>().FromComponentInNewPrefab(FullRewardsPopupPrefab);
    }

    private void BindManagers()
    {
      // NonLazy makes the container build each manager during startup, so every manager exists
      // before anything requests it.
      Container.Bind<Toaster.Manager>().AsSingle().NonLazy();
      Container.Bind<NoticePopup.Manager>().AsSingle().NonLazy();
      Container.Bind<Tooltip.Manager>().AsSingle().NonLazy();
      Container.Bind<RewardPopup.Manager>().AsSingle().NonLazy();
      Container.Bind<ItemInfoPopup.Manager>().AsSingle().NonLazy();
      Container.Bind<ItemShortInfoPopup.Manager>().AsSingle().NonLazy();
      Container.Bind<DismantlePopup.Manager>().AsSingle().NonLazy();
      Container.Bind<LevelingPopup.Manager>().AsSingle().NonLazy();
      Container.Bind<FullRewardsPopup.Manager>().AsSingle().NonLazy();
    }

    private void BindParents()
    {
      // Each condition limits this binding to one manager type, so each listed manager that asks
      // for a Transform receives Parent.
      Container.Bind<Transform>().FromInstance(Parent).WhenInjectedInto<Toaster.Manager>();
      Container.Bind<Transform>().FromInstance(Parent).WhenInjectedInto<NoticePopup.Manager>();
      Container.Bind<Transform>().FromInstance(Parent).WhenInjectedInto<Tooltip.Manager>();
      Container.Bind<Transform>().FromInstance(Parent).WhenInjectedInto<RewardPopup.Manager>();
      Container.Bind<Transform>().FromInstance(Parent).WhenInjectedInto<ItemInfoPopup.Manager>();
      Container.Bind<Transform>().FromInstance(Parent).WhenInjectedInto<ItemShortInfoPopup.Manager>();
      Container.Bind<Transform>().FromInstance(Parent).WhenInjectedInto<DismantlePopup.Manager>();
      Container.Bind<Transform>().FromInstance(Parent).WhenInjectedInto<LevelingPopup.Manager>();
      Container.Bind<Transform>().FromInstance(Parent).WhenInjectedInto<FullRewardsPopup.Manager>();
    }
  }
}

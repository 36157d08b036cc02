/*
 * Registers salary view factories. Ranks, the freeze popup and freeze items each come from their
 * own prefab, and the popup is placed under ViewRectTransform. Segments are instead built by
 * SalarySegment.CustomFactory, and only that factory receives the segment prefab collection.
 */
using CaldaNex.Data.Salary;
using CaldaNex.View.Salary;
using UnityEngine;
using Zenject;

namespace CaldaNex.Installers
{
  public class SalaryInstaller : MonoInstaller
  {
    public GameObject SalaryRankPrefab;

    public GameObject SalaryPopupPrefab;
    public GameObject FreezeSalaryTimeItemPrefab;

    public SalarySegment.SegmentPrefabsCollection SegmentPrefabsCollection;
    public RectTransform ViewRectTransform;

    public override void InstallBindings()
    {
      Container.BindFactory<Clipsegment, RectTransform, SalaryRank, SalaryRank.Factory>().FromComponentInNewPrefab(SalaryRankPrefab);
      Container.BindFactory<Clipsegment, SalaryDetails, FreezeSalaryPopup, FreezeSalaryPopup.Factory>().FromComponentInNewPrefab(SalaryPopupPrefab).UnderTransform(ViewRectTransform);
      Container.BindFactory<Clipsegment, int, RectTransform, FreezeSalaryItem, FreezeSalaryItem.Factory>().FromComponentInNewPrefab(FreezeSalaryTimeItemPrefab);

      // FromFactory hands segment creation to the custom factory, so no segment prefab is bound
      // here.
      Container.BindFactory<SalarySegment.SegmentState, RectTransform, SalarySegment, SalarySegment.Factory>().FromFactory<SalarySegment.CustomFactory>();

      Container.Bind<SalarySegment.SegmentPrefabsCollection>().FromInstance(SegmentPrefabsCollection).WhenInjectedInto<SalarySegment.CustomFactory>();
    }
  }
}

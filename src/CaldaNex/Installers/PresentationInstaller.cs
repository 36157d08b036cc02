/*
 * Binds factories for slides and slide selectors. Both take slide data and a RectTransform,
 * instantiate a prefab, and name the new objects Slide and Selector.
 */
using CaldaNex.Components.SlideShow;
using UnityEngine;
using Zenject;

namespace CaldaNex.Installers
{
  public class PresentationInstaller : MonoInstaller
  {
    public GameObject slidePrefab;
    public GameObject selectorPrefab;

    public override void InstallBindings()
    {
      Container.BindFactory<Slide.Data, RectTransform, Slide, Slide.Factory>().FromComponentInNewPrefab(slidePrefab).WithGameObjectName("Slide");
      Container.BindFactory<Slide.Data, RectTransform, SlideSelector, SlideSelector.Factory>().FromComponentInNewPrefab(selectorPrefab).WithGameObjectName("Selector");
    }
  }
}

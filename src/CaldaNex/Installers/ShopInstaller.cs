/*
 * Binds a parameterless factory that creates a ShopProduct by instantiating the shop product
 * prefab.
 */
using CaldaNex.View.Shop;
using UnityEngine;
using Zenject;

namespace CaldaNex.Installers
{
  public class ShopInstaller : MonoInstaller
  {
    public GameObject ShopProductPrefab;

    public override void InstallBindings()
    {
      Container.BindFactory<ShopProduct, ShopProduct.Factory>().FromComponentInNewPrefab(ShopProductPrefab);
    }
  }
}

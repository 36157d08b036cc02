/*
 * Resolves game assets by name from bundle assets kept under Resources at FakeBundles/{bundle}. It
 * returns cloned GameObjects and AudioClips, Materials as stored, and Sprites taken from
 * SpriteAtlas sheets inside those bundles. Higher-level lookups turn database meta records (item
 * models, icons, stat, shop and quest images) or game items into a bundle, asset and sheet name,
 * then pass them to GetGameObject, GetSprite, GetMaterial or the coroutine loaders. The callback
 * form of asset loading runs LoadFromBundle on the injected coroutine runner. The class also
 * answers Unity's late-bound atlas requests from Resources/Sheets and wraps SceneManager async
 * loading with optional activation and a completion callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldaNex.Data.AssetBundles;
using CaldaNex.Data.DataBase;
using CaldaNex.Data.Equipment;
using CaldaNex.Interfaces;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using Zenject;

namespace CaldaNex.Control
{
	/// <summary>
	/// Every asset lookup loads its bundle again with Resources.Load on each call; no bundle or
	/// asset is kept in a field between calls.
	/// </summary>
	public class AssetFromResourcesController : IAssetController
	{
		IDatabaseController _databaseController;
		readonly ICoroutineController _coroutineHelper;
		readonly IGameItemController _gameItemController;
		readonly SignalBus _signalBus;

		/// <summary>
		/// Format string for Resources paths; the bundle name replaces {0}, so bundle "guards"
		/// resolves to FakeBundles/guards.
		/// </summary>
		const string Path = "FakeBundles/{0}";

		string[] AssetBundlesNames;

		/// <summary>
		/// The atlasRequested subscription is made once per instance, so each additional instance
		/// attaches another handler to the same static event.
		/// </summary>
		[Inject]
		public AssetFromResourcesController(SignalBus signalBus, ICoroutineController coroutineHelper, IDatabaseController databaseController, IGameItemController gameItemController)
		{
			_signalBus = signalBus;
			_databaseController = databaseController;
			_gameItemController = gameItemController;
			_coroutineHelper = coroutineHelper;
			SpriteAtlasManager.atlasRequested += SpriteAtlasManager_atlasRequested;
		}

		/// <summary>
		/// Unity calls this when it needs a late-bound SpriteAtlas; the atlas is loaded from
		/// Resources/Sheets/&lt;tag&gt; and handed back through action, so a missing sheet is
		/// passed on as null.
		/// </summary>
		void SpriteAtlasManager_atlasRequested(string tag, Action<SpriteAtlas> action)
		{
			var obj = Resources.Load<SpriteAtlas>("Sheets/" + tag);
			action.Invoke(obj);
		}

		/// <summary>
		/// The id selects an ItemModelMeta whose Identifier and Bundle go to GetGameObject; an
		/// unknown id returns null.
		/// </summary>
		public GameObject GetGuard(int identifier)
		{
			var modelMeta = _databaseController.Lookup<ItemModelMeta>(identifier);

			if (modelMeta == null)
			{
				return null;
			}

			return GetGameObject(modelMeta.Identifier, modelMeta.Bundle, true);
		}
		
		/// <summary>
		/// onComplete gets null at once for an unknown id; otherwise the load runs as a coroutine
		/// and onComplete is called only if both the bundle and the asset are found.
		/// </summary>
		public void GetGuard(int identifier, Action<GameObject> onComplete)
		{
			var modelMeta = _databaseController.Lookup<ItemModelMeta>(identifier);
			
			if (modelMeta == null)
			{
				onComplete.Invoke(null);
				return;
			}

			GetAsset(modelMeta.Identifier, modelMeta.Bundle, onComplete);
		}

		public GameObject GetGameObject(string aAssetName, string aBundleName, bool aAsync)
		{
			// Case-insensitive redirect, so "Striker", "HERO" or "turbo" all load from
			// FakeBundles/guards. The same name list is repeated in LoadFromBundle and the
			// IEnumerator GetAsset and has to be kept in step with this one.
			if (aBundleName.Equals("turbo", StringComparison.OrdinalIgnoreCase) || aBundleName.Equals("breaker", StringComparison.OrdinalIgnoreCase) ||
			    aBundleName.Equals("guardian", StringComparison.OrdinalIgnoreCase) || aBundleName.Equals("striker", StringComparison.OrdinalIgnoreCase) ||
			    aBundleName.Equals("hero", StringComparison.OrdinalIgnoreCase))
			{
				aBundleName = "guards";
			}

			var bundle = Resources.Load<FakeAssetBundle>(string.Format(Path, aBundleName));

			if (bundle == null)
			{
				return null;
			}

			// The first case-insensitive name match wins, so two assets whose names differ only in
			// case resolve to whichever comes first in the bundle.
			var asset = bundle.assets.FirstOrDefault(a => a.name.Equals(aAssetName, StringComparison.OrdinalIgnoreCase));

			if (asset == null)
			{
				return null;
			}

			// The asset is cloned, so the caller receives a new instance it owns. The cast below
			// throws if the matched asset is not a GameObject.
			var retVal = UnityEngine.Object.Instantiate(asset);

			bundle = null;
			asset = null;

			return (GameObject)retVal;
		}
		
		/// <summary>
		/// Resolves a sprite in three steps: the bundle, then the sheet asset in it, then the
		/// sprite in that SpriteAtlas. A missing bundle, sheet or atlas logs an error and returns
		/// null.
		/// </summary>
		public Sprite GetSprite(string assetName, string bundleName, string sheetName)
		{
			if (string.IsNullOrWhiteSpace(bundleName))
			{
				Debug.LogError($"Bundle wasn't defined.");
				return null;
			}

			var bundle = Resources.Load<FakeAssetBundle>(string.Format(Path, bundleName));

			if (bundle == null)
			{
				Debug.LogError($"Bundle {bundleName} wasn't found.");
				return null;
			}

			if (string.IsNullOrWhiteSpace(sheetName))
			{
				Debug.LogError($"Sheet wasn't defined.");
				return null;
			}

			var sheet = bundle.assets.FirstOrDefault(a => a != null && a.name.Equals(sheetName, StringComparison.OrdinalIgnoreCase));
			
			if (sheet == null)
			{
				Debug.LogError($"Sheet {sheetName} in bundle {bundleName} wasn't found.");
				return null;
			}

			// A sheet that exists under that name but is not a SpriteAtlas ends here with null.
			var atlas = sheet as SpriteAtlas;

			if (atlas == null)
			{
				Debug.LogError($"Asset {assetName} in bundle {bundleName} (sheet {sheetName}) wasn't found in the sheet.");
				return null;
			}

			// A sprite name the atlas does not contain comes back as null without any log.
			var retVal = atlas.GetSprite(assetName);
			
			bundle = null;
			sheet = null;
			atlas = null;
			
			return retVal;
		}
		
		/// <summary>
		/// Unlike GetGameObject, the material is returned as stored in the bundle rather than
		/// cloned, so changes to it reach every user of that material. A match of another type
		/// gives null through the as cast.
		/// </summary>
		public Material GetMaterial(string assetName, string bundleName)
		{
			if (string.IsNullOrWhiteSpace(bundleName))
			{
				Debug.LogError($"Bundle wasn't defined.");
				return null;
			}

			var bundle = Resources.Load<FakeAssetBundle>(string.Format(Path, bundleName));

			if (bundle == null)
			{
				Debug.LogError($"Bundle {bundleName} wasn't found.");
				return null;
			}

			var asset = bundle.assets.FirstOrDefault(a => a.name.Equals(assetName, StringComparison.OrdinalIgnoreCase));

			if (asset == null)
			{
				return null;
			}

			return asset as Material;
		}
		
		/// <summary>
		/// Stat icons are keyed by string id; a missing entry logs and returns null, while a found
		/// one passes Identifier, Bundle and SheetName to GetSprite.
		/// </summary>
		public Sprite GetStatIcon(string id)
		{
			var image = _databaseController.Lookup<StatImageMeta>(id);
			if (image == null)
			{
				Debug.LogError($"{id} is missing from the stat db.");
				return null;
			}

			return GetSprite(image.Identifier, image.Bundle, image.SheetName);
		}
		
		public Sprite GetProductSpriteByImageId(string imageId)
		{
			var image = _databaseController.Lookup<ShopProductImageMeta>(imageId);

			return image == null ? null : GetSprite(image.Identifier, image.Bundle, image.SheetName);
		}
		
		/// <summary>
		/// This reads the same ShopProductImageMeta table as GetProductSpriteByImageId, so category
		/// ids and image ids share one key space.
		/// </summary>
		public Sprite GetBackgroundSpriteByCategoryId(string categoryId)
		{
			var image = _databaseController.Lookup<ShopProductImageMeta>(categoryId);

			return image == null ? null : GetSprite(image.Identifier, image.Bundle, image.SheetName);
		}

		/// <summary>
		/// Maps a currency to a sprite in the Interface bundle, on the sheet named by
		/// PerformanceSelectorController.Atlas. Only Ticket uses table: "icon_Ticket0" plus the
		/// number, so table 2 gives icon_Ticket02 and table 12 gives icon_Ticket012. A currency
		/// without a case keeps the empty name and returns null.
		/// </summary>
		public Sprite GetCurrencyIcon(Currencies ignCurrency, int table = 0)
		{
			var currencyIcon = string.Empty;

			switch (ignCurrency)
			{
				case Currencies.Sparks:
					currencyIcon = "icon_premium_currency";
					break;
				case Currencies.Credits:
					currencyIcon = "icon_normal_currency";
					break;
				case Currencies.Upgradepoints:
					currencyIcon = "icon_spareparts_currency";
					break;
				case Currencies.Timer:
					currencyIcon = "icon_btn_clock";
					break;
				case Currencies.Ticket:
					currencyIcon = "icon_Ticket0" + table;
					break;
				case Currencies.XP:
					currencyIcon = "icon_btn_xp";
					break;
			}

			return string.IsNullOrWhiteSpace(currencyIcon) ? null : GetSprite(currencyIcon, "Interface", Assets.Scripts.Control.PerformanceSelectorController.Atlas);
		}

		/// <summary>
		/// Basic through Legendary map to icon_quality_m_01 to icon_quality_m_06; None or any
		/// unlisted value keeps the empty name and returns null.
		/// </summary>
		public Sprite GetStarSprite(ItemQuality itemQuality)
		{
			var starIcon = string.Empty;

			switch (itemQuality)
			{
				case ItemQuality.Basic:
					starIcon = "icon_quality_m_01";
					break;
				case ItemQuality.Common:
					starIcon = "icon_quality_m_02";
					break;
				case ItemQuality.Unusual:
					starIcon = "icon_quality_m_03";
					break;
				case ItemQuality.Rare:
					starIcon = "icon_quality_m_04";
					break;
				case ItemQuality.Epic:
					starIcon = "icon_quality_m_05";
					break;
				case ItemQuality.Legendary:
					starIcon = "icon_quality_m_06";
					break;
			}

			return string.IsNullOrWhiteSpace(starIcon) ? null : GetSprite(starIcon, "Interface", Assets.Scripts.Control.PerformanceSelectorController.Atlas);
		}
		
		/// <summary>
		/// Unlike the star icons, None has its own material here. Names are looked up in the
		/// Materials bundle, and an unlisted quality returns null.
		/// </summary>
		public Material GetQualityMaterial(ItemQuality itemQuality)
		{
			var materialName = string.Empty;

			switch (itemQuality)
			{
				case ItemQuality.None:
					materialName = "00 - Fusion Item 0 None";
					break;
				case ItemQuality.Basic:
					materialName = "00 - Fusion Item 1 Basic";
					break;
				case ItemQuality.Common:
					materialName = "00 - Fusion Item 2 Common";
					break;
				case ItemQuality.Unusual:
					materialName = "00 - Fusion Item 3 Unusual";
					break;
				case ItemQuality.Rare:
					materialName = "00 - Fusion Item 4 Rare";
					break;
				case ItemQuality.Epic:
					materialName = "00 - Fusion Item 5 Epic";
					break;
				case ItemQuality.Legendary:
					materialName = "00 - Fusion Item 6 Legendary";
					break;
			}

			return string.IsNullOrWhiteSpace(materialName) ? null : GetMaterial(materialName, "Materials");
		}

		public Sprite GetRank(long rank)
		{
			// The rank is inverted and clamped to 0..20, then formatted as two digits. Rank 1
			// gives icon_rank_20, rank 5 gives icon_rank_16, rank 0 clamps 21 down to 20, and rank
			// 30 clamps -9 up to icon_rank_00.
			rank = Mathf.Clamp(21 - (int) rank, 0, 20);
			return GetSprite($"icon_rank_{rank:00}", "Interface", Assets.Scripts.Control.PerformanceSelectorController.Atlas);
		}

		/// <summary>
		/// Same lookup as GetGameObject but without the guards redirect; the matched clip is
		/// cloned, so each caller gets its own AudioClip instance.
		/// </summary>
		public AudioClip GetAudioClip(string aAssetName, string aBundleName, bool aAsync)
		{
			var bundle = Resources.Load<FakeAssetBundle>(string.Format(Path, aBundleName));

			if (bundle == null)
			{
				return null;
			}

			var asset = bundle.assets.FirstOrDefault(a => a.name.Equals(aAssetName, StringComparison.OrdinalIgnoreCase));

			if (asset == null)
			{
				return null;
			}

			var retVal = UnityEngine.Object.Instantiate(asset as AudioClip);

			bundle = null;
			asset = null;

			return retVal;
		}

		public void LoadBattleFields()
		{
		}

		/// <summary>
		/// Starts LoadFromBundle on the injected coroutine runner and returns at once.
		/// onLoadComplete runs in the coroutine's first step, before its first yield, and is never
		/// called if the bundle or the asset is missing.
		/// </summary>
		public void GetAsset<T>(string asset, string bundle, Action<T> onLoadComplete) where T : UnityEngine.Object
		{
			_coroutineHelper.RunCoroutine(LoadFromBundle(asset, bundle, onLoadComplete));
		}

		private IEnumerator LoadFromBundle<T>(string aAssetName, string aBundleName, Action<T> onLoadComplete) where T : UnityEngine.Object
		{
			if (aBundleName.Equals("turbo", StringComparison.OrdinalIgnoreCase) || aBundleName.Equals("breaker", StringComparison.OrdinalIgnoreCase) ||
			    aBundleName.Equals("striker", StringComparison.OrdinalIgnoreCase) || aBundleName.Equals("guardian", StringComparison.OrdinalIgnoreCase) ||
			    aBundleName.Equals("hero", StringComparison.OrdinalIgnoreCase))
			{
				aBundleName = "guards";
			}

			var bundle = Resources.Load<FakeAssetBundle>(string.Format(Path, aBundleName));

			if (bundle == null)
			{
				yield break;
			}
			
			var asset = bundle.assets.FirstOrDefault(a => a.name.Equals(aAssetName, StringComparison.OrdinalIgnoreCase));

			if (asset == null)
			{
				yield break;
			}

			// The as T cast yields null when the clone is of another type, and onLoadComplete then
			// receives null.
			var retVal = UnityEngine.Object.Instantiate(asset) as T;
			onLoadComplete.Invoke(retVal);

			bundle = null;
			asset = null;

			// The callback has already fired; this only delays the coroutine's end until the end
			// of the frame.
			yield return new WaitForEndOfFrame();
		}

		/// <summary>
		/// Activation and the callback run from AsyncOperation.completed after loading finishes.
		/// The scene is found by name, so levelName must match the loaded scene's name.
		/// </summary>
		public void LoadLevelAsync(string levelName, bool isAdditive, bool setAsActiveScene, Action<AsyncOperation> callback)
		{
			SceneManager.LoadSceneAsync(levelName, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single).completed += operation =>
			{
				if (setAsActiveScene)
				{
					SceneManager.SetActiveScene(SceneManager.GetSceneByName(levelName));
				}

				callback?.Invoke(operation);
			};
		}
		
		/// <summary>
		/// If the build index is already loaded, no load starts: the scene is made active if
		/// requested and the callback runs synchronously. Otherwise activation and the callback
		/// wait for the async load to complete.
		/// </summary>
		public void LoadSceneAsync(int sceneBuildIndex, bool isAdditive, bool setAsActiveScene, Action callback)
		{
			var scene = SceneManager.GetSceneByBuildIndex(sceneBuildIndex);

			if (scene.isLoaded)
			{
				if (setAsActiveScene && SceneManager.GetActiveScene() != scene)
				{
					SceneManager.SetActiveScene(scene);
				}

				callback?.Invoke();
				return;
			}
			
			SceneManager.LoadSceneAsync(sceneBuildIndex, isAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single).completed += operation =>
			{
				if (setAsActiveScene)
				{
					SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(sceneBuildIndex));
				}

				callback?.Invoke();
			};
		}

		/// <summary>
		/// Hands its result through the enumerator: a caller stepping it reads the cloned asset
		/// from Current after the single yield. A missing bundle or asset ends the iteration
		/// without yielding, so MoveNext returns false.
		/// </summary>
		public IEnumerator GetAsset<T>(string aAssetName, string aBundleName) where T : UnityEngine.Object
		{
			if (aBundleName.Equals("turbo", StringComparison.OrdinalIgnoreCase) || aBundleName.Equals("breaker", StringComparison.OrdinalIgnoreCase) ||
			    aBundleName.Equals("striker", StringComparison.OrdinalIgnoreCase) || aBundleName.Equals("guardian", StringComparison.OrdinalIgnoreCase) ||
			    aBundleName.Equals("hero", StringComparison.OrdinalIgnoreCase))
			{
				aBundleName = "guards";
			}

			var bundle = Resources.Load<FakeAssetBundle>(string.Format(Path, aBundleName));

			if (bundle == null)
			{
				yield break;
			}
			
			var asset = bundle.assets.FirstOrDefault(a => a.name.Equals(aAssetName, StringComparison.OrdinalIgnoreCase));

			if (asset == null)
			{
				yield break;
			}

			var retVal = UnityEngine.Object.Instantiate(asset as T);

			bundle = null;
			asset = null;

			yield return retVal;
		}

		/// <summary>
		/// Finds the item's IconID in ItemIconMeta and passes the result to GetSprite; a missing
		/// IconID becomes 0 through GetValueOrDefault.
		/// </summary>
		public Sprite GetItemIcon(long? itemId)
		{
			if (!itemId.HasValue)
			{
				return null;
			}

			var item = _gameItemController.GetItem(itemId);

			if (item.ItemID == null)
			{
				return null;
			}

			// A skin takes its icon from the first game item whose UnlockCost.itemID equals the
			// skin's id.
			if (item.CategoryID == (int) ItemCategory.Skins)
			{
				item = _gameItemController.GetItem(_gameItemController.GameItems.FirstOrDefault(x => x.UnlockCost != null && x.UnlockCost.itemID == itemId.Value).ItemID);
			}

			var iconMeta = _databaseController.Lookup<ItemIconMeta>(item.IconID.GetValueOrDefault());

			return iconMeta == null ? null : GetSprite(iconMeta.Identifier, iconMeta.Bundle, iconMeta.SheetName);
		}

		/// <summary>
		/// The category is looked up by its enum name, so ItemCategory.Skins uses the key "Skins".
		/// Small, Medium and Large pick those names from the meta, and any other IconSize keeps
		/// Identifier.
		/// </summary>
		public Sprite GetItemCategoryIcon(ItemCategory itemCategory, IconSize itemSize)
		{
			var iconMeta = _databaseController.Lookup<ItemCategoryImageMeta>(itemCategory.ToString());

			if (iconMeta == null)
			{
				return null;
			}

			var icon = iconMeta.Identifier;

			switch (itemSize)
			{
				case IconSize.Small:
					icon = iconMeta.Small;
					break;
				case IconSize.Medium:
					icon = iconMeta.Medium;
					break;
				case IconSize.Large:
					icon = iconMeta.Large;
					break;
			}

			return GetSprite(icon, iconMeta.Bundle, iconMeta.SheetName);
		}

		/// <summary>
		/// The item's IconID is used as an ItemModelMeta key and its Identifier and Bundle are
		/// read, but the sheet is always Pilot_Portraits.
		/// </summary>
		public Sprite GetPilotPortrait(int itemId)
		{
			var item = _gameItemController.GetItem(itemId);

			// An item equal to the default GSItem value is treated as not found.
			if (item.Equals(default(GSItem)) || !item.IconID.HasValue)
			{
				return null;
			}

			var iconMeta = _databaseController.Lookup<ItemModelMeta>(item.IconID.Value);

			return iconMeta == null ? null : GetSprite(iconMeta.Identifier, iconMeta.Bundle, "Pilot_Portraits");
		}
		
		public Sprite GetQuestTagIcon(string tag)
		{
			var image = _databaseController.Lookup<QuestTagImageMeta>(tag);

			return image == null ? null : GetSprite(image.Identifier, image.Bundle, image.SheetName);
		}

		/// <summary>
		/// Resolves the item's ModelID to an ItemModelMeta and loads it through GetGameObject, so
		/// the guards redirect applies here too.
		/// </summary>
		public GameObject GetGameObjectByItemId(int itemId)
		{
			var item = _gameItemController.GetItem(itemId);
			
			if (item.Equals(default(GSItem)) || !item.ModelID.HasValue)
			{
				return null;
			}

			var iconMeta = _databaseController.Lookup<ItemModelMeta>(item.ModelID.Value);

			return iconMeta == null ? null : GetGameObject(iconMeta.Identifier, iconMeta.Bundle, true);
		}
		
		private class BundleData
		{
			public string bundle;
			public string name;
		}
	}
}

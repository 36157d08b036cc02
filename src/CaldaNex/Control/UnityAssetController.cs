/*
 * Loads assets from asset bundles and serves sprites from cached sprite sheets. The constructor
 * points the bundle manager at a source folder, starts loading the manifest on the coroutine
 * runner and then queues sheet loading. Sheet loading waits until the manifest is ready. Each
 * loaded sheet is stored by name as an array of sprite copies, and `GetSprite` searches that
 * cache. Generic loads poll the bundle operation once per frame and hand out an instantiated copy
 * of the asset, either through a callback or as the enumerator's last yielded value.
 */
using AssetBundles;
using CaldaNex.Assets.Scripts.Control;
using CaldaNex.Data.Shop;
using CaldaNex.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace CaldaNex.Control
{
	public class UnityAssetController : IAssetController
	{
		private readonly ICoroutineController _coroutineHelper;
		/// <summary>
		/// Sheet name to sprite copies. It is filled only by `PopulateSheet`, and a name that is
		/// already present is never replaced.
		/// </summary>
		private Dictionary<string, Sprite[]> _spriteSheets;

		[Inject]
		public UnityAssetController(ICoroutineController coroutineHelper)
		{
			_coroutineHelper = coroutineHelper;

			_spriteSheets = new Dictionary<string, Sprite[]>();

			// In the editor, bundles are read from the Android build output folder; player builds
			// read them from /Assets/.
			if (Application.isEditor)
				AssetBundleManager.SetSourceAssetBundleDirectory("/Assets/AssetBundles/Android/");
			else
				AssetBundleManager.SetSourceAssetBundleDirectory("/Assets/");

			AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();

			if (request != null)
				_coroutineHelper.RunCoroutine(request);

			// This must come after `Initialize` above, because the sheet coroutine waits for
			// `AssetBundleManager.Initialized` before it loads anything.
			LoadSheets();
		}

		public Sprite GetCurrencyIcon(Currencies ignCurrency, int table = 0)
		{
			string item = string.Empty;

			switch (ignCurrency)
			{
				case Currencies.Sparks:
					item = "icon_premium_currency";
					break;
				case Currencies.Credits:
					item = "icon_normal_currency";
					break;
				case Currencies.Upgradepoints:
					item = "icon_spareparts_currency";
					break;
				case Currencies.Timer:
					item = "icon_btn_clock";
					break;
				case Currencies.Ticket:
					// The table number is appended to a leading 0. Table 2 gives "icon_Ticket02"
					// and table 10 gives "icon_Ticket010".
					item = "icon_Ticket0" + table;
					break;
			}

			// Any currency without a case leaves the name empty, and the method returns null
			// instead of searching.
			if (string.IsNullOrWhiteSpace(item))
				return null;

			return GetSprite(item, "Interface", PerformanceSelectorController.Atlas);
		}

		public GameObject GetGameObject(string aAssetName, string aBundleName, bool aAsync)
		{
			return AssetBundleManager.LoadAssetAsync(aBundleName, aAssetName, typeof(GameObject)).GetAsset<GameObject>();
		}

		public Sprite GetSprite(string assetName, string bundleName, string sheetName)
		{
			// Indexing the dictionary throws KeyNotFoundException if this sheet has not been
			// populated yet. Inside a sheet, the first sprite whose name matches exactly is
			// returned, or null if none matches.
			return _spriteSheets[sheetName].FirstOrDefault(x => x.name.Equals(assetName));
		}

		public Sprite GetRank(long rank)
		{
			// Inverts the rank into the 0..20 icon range. Rank 1 gives 20 ("icon_rank_20"), rank
			// 21 gives 0, and rank 25 gives -4, which is clamped to 0 ("icon_rank_00").
			rank = Mathf.Clamp(21 - (int)rank, 0, 20);

			return GetSprite($"icon_rank_{(rank):00}", "Interface", PerformanceSelectorController.Atlas);
		}

		public AudioClip GetAudioClip(string aAssetName, string aBundleName, bool aAsync)
		{
			return AssetBundleManager.LoadAssetAsync(aBundleName, aAssetName, typeof(AudioClip)).GetAsset<AudioClip>();
		}

		public void GetAsset<T>(string asset, string bundle, Action<T> onLoadComplete) where T : UnityEngine.Object
		{
			_coroutineHelper.RunCoroutine(GetAssetEnumerator(AssetBundleManager.LoadAssetAsync(bundle, asset, typeof(T)), onLoadComplete));
		}

		private void LoadSheets()
		{
			_coroutineHelper.RunCoroutine(Initialize());
		}

		private IEnumerator Initialize()
		{
			while (!AssetBundleManager.Initialized)
				yield return new WaitForEndOfFrame();

			yield return _coroutineHelper.RunAndGetCoroutine(PopulateSheet("icons", "Inventory_Icons"));
		}

		private IEnumerator PopulateSheet(string aBundleName, string aSheetName)
		{
			// The callback does nothing. This yield only waits until the bundle holding the sheet
			// has finished loading, so that the loaded bundle can be queried below.
			yield return _coroutineHelper.RunAndGetCoroutine(GetAssetEnumerator<Sprite>(AssetBundleManager.LoadAssetAsync(aBundleName, aSheetName, typeof(Sprite)), x => { }));

			if (!_spriteSheets.ContainsKey(aSheetName))
			{
				string error;
				UnityEngine.Object[] components = AssetBundleManager.GetLoadedAssetBundle(aBundleName, out error).m_AssetBundle.LoadAssetWithSubAssetsAsync<Sprite>(aSheetName).allAssets;

				List<Sprite> sheet = new List<Sprite>();

				foreach (UnityEngine.Object component in components)
				{
					if (component is Sprite)
					{
						// Each sprite is copied, and Unity gives the copy a "(Clone)" suffix. The
						// original name is restored on the next line so that lookups by name in
						// `GetSprite` still match.
						Sprite sprite = UnityEngine.Object.Instantiate(component as Sprite);
						sprite.name = component.name;
						sheet.Add(sprite);
					}
				}

				_spriteSheets.Add(aSheetName, sheet.ToArray());
			}
		}

		private IEnumerator GetAssetEnumerator<T>(AssetBundleLoadAssetOperation loadAssetOperation, Action<T> onLoadAssetComplete) where T : UnityEngine.Object
		{
			if (loadAssetOperation == null)
				yield break;

			// Advances the operation by hand once per frame until it reports done. A null
			// operation or a null asset ends the coroutine without calling the callback.
			while (!loadAssetOperation.IsDone())
			{
				loadAssetOperation.Update();

				yield return new WaitForEndOfFrame();
			}

			T asset = loadAssetOperation.GetAsset<T>();
			if (asset == null)
				yield break;

			onLoadAssetComplete(UnityEngine.Object.Instantiate(asset));
		}

		public IEnumerator GetAsset<T>(string assetName, string bundleName) where T : UnityEngine.Object
		{
			AssetBundleLoadAssetOperation loadAssetOperation = AssetBundleManager.LoadAssetAsync(bundleName, assetName, typeof(T));

			if (loadAssetOperation == null)
				yield break;

			while (!loadAssetOperation.IsDone())
			{
				loadAssetOperation.Update();

				yield return new WaitForEndOfFrame();
			}

			T asset = loadAssetOperation.GetAsset<T>();

			if (asset == null)
				yield break;

			// The instantiated copy is the enumerator's final yielded value, so a caller reads
			// `Current` after the iteration ends to get it.
			yield return UnityEngine.Object.Instantiate(asset);
		}

		public IEnumerator LoadLevelAsync(string levelName, bool isAdditive)
		{
			yield return _coroutineHelper.RunAndGetCoroutine(AssetBundleManager.LoadLevelAsync("battlefields", levelName, true));
		}
	}
}

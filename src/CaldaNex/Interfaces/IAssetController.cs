/*
 * Contract for loading Unity assets by asset and bundle name, and for looking up game sprites and
 * materials by rank, stat, currency, quality, item, pilot or tag. Loading comes in three shapes:
 * direct returns, callback-based GetAsset<T> and scene loads, and an IEnumerator GetAsset<T> the
 * caller iterates.
 */
using System.Collections;
using UnityEngine;
using System;
using CaldaNex.Effects;
using CaldaNex.Data.Equipment;

namespace CaldaNex.Interfaces
{
  public interface IAssetController
  {
    GameObject GetGameObject(string aAssetName, string aBundleName, bool aAsync);

    Sprite GetSprite(string assetName, string bundleName, string sheetName);

    Material GetMaterial(string assetName, string bundleName);

    Sprite GetRank(long rank);

    AudioClip GetAudioClip(string aAssetName, string aBundleName, bool aAsync);

    void LoadBattleFields();

    /// <summary>
    /// Both GetAsset&lt;T&gt; overloads are limited to UnityEngine.Object; this one hands the
    /// result to onLoadComplete.
    /// </summary>
    void GetAsset<T>(string asset, string bundle, Action<T> onLoadComplete) where T : UnityEngine.Object;

    /// <summary>
    /// Scenes load by name here or by build index in LoadSceneAsync; this one passes the
    /// AsyncOperation to its callback, while the other passes nothing.
    /// </summary>
    void LoadLevelAsync
      ( string levelName
      , bool isAdditive
      , bool setAsActiveScene
      , Action<UnityEngine.AsyncOperation> callback
      );

    void LoadSceneAsync
      ( int sceneBuildIndex
      , bool isAdditive
      , bool setAsActiveScene
      , Action callback);

    IEnumerator GetAsset<T>(string assetName, string bundleName) where T : UnityEngine.Object;

    Sprite GetStatIcon(string id);

    Sprite GetProductSpriteByImageId(string imageId);

    Sprite GetBackgroundSpriteByCategoryId(string categoryId);

    /// <summary>
    /// table defaults to 0, so callers may leave it out.
    /// </summary>
    Sprite GetCurrencyIcon(Currencies ignCurrency, int table = 0);

    Sprite GetStarSprite(ItemQuality itemQuality);

    Material GetQualityMaterial(ItemQuality itemQuality);
    
    /// <summary>
    /// The item id is nullable, so a caller can pass a missing id.
    /// </summary>
    Sprite GetItemIcon(long? itemId);
    
    Sprite GetItemCategoryIcon(ItemCategory itemCategory, IconSize itemSize);
    
    Sprite GetPilotPortrait(int itemId);
    
    Sprite GetQuestTagIcon(string tag);

    GameObject GetGameObjectByItemId(int itemId);
  }
}

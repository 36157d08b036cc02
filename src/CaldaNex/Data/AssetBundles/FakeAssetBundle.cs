/*
 * ScriptableObject asset that keeps a serialized array of Unity objects.
 */
using System;
using Zenject;
using UnityEngine;

namespace CaldaNex.Data.AssetBundles
{
	public class FakeAssetBundle : ScriptableObject
    {
	    public UnityEngine.Object[] assets;
    }
}

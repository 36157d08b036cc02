/*
 * Wraps a loaded AssetBundle with a reference count starting at one; OnUnload unloads the bundle,
 * keeping objects already loaded from it, then raises the unload event.
 */
using System;
using UnityEngine;

namespace AssetBundles
{
	// Loaded assetBundle together with its reference count.
	public class LoadedAssetBundle {
		public AssetBundle m_AssetBundle;
		public int m_ReferencedCount;
		internal event Action unload ;
		internal void OnUnload ()
		{
			m_AssetBundle . Unload ( false ) ;
			if ( unload != null )
				unload ( ) ;
		}
		public LoadedAssetBundle (AssetBundle assetBundle)
		{
			m_AssetBundle = assetBundle;
			m_ReferencedCount = 1;
		}
	}
}

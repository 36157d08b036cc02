using System;
using System.Linq;
using UnityEngine;

namespace AssetBundles 
{
	// Operation that waits until the asset bundle is loaded and then loads an asset together with its sub assets
	public class AssetBundleLoadSubAssetOperationFull : AssetBundleLoadAssetOperation 
	{
		/// <summary>
		/// Load order: Update waits for the bundle, then starts one async request for the asset and
		/// its sub-assets. IsDone follows that request.
		/// </summary>
		protected string m_AssetBundleName ;
		protected string m_AssetName ;
		protected string m_DownloadingError ;
		protected System . Type m_Type ;

		protected AssetBundleRequest m_Request ;
		public AssetBundleLoadSubAssetOperationFull ( string bundleName, string assetName, System . Type type )
		{
			m_AssetBundleName = bundleName ;
			m_AssetName = assetName ;
			m_Type = type ;
		}
		public override T GetAsset < T > ( )
		{
			if ( m_Request != null && m_Request . isDone )
				return m_Request . asset as T ;
			else
				return null ;
		}
		// Returns the asset and its sub assets once the request is done.
		public override T [ ] GetAssets < T > ( )
		{
			if ( m_Request != null && m_Request . isDone )
				return m_Request . allAssets . OfType < T > ( ) . ToArray ( ) ;
			else
				return null ;
		}
		public UnityEngine . Object [ ] GetAllAssets ( )
		{
			if ( m_Request != null && m_Request . isDone )
				return m_Request . allAssets ;
			else
				return null ;
		}
		// Returns true if more Update calls are required.
		public override bool Update ( )
		{
			// Once the request exists no more Update calls are needed; IsDone follows the request
			// from then on.
			if ( m_Request != null )
				return false ;

			// A null bundle means not loaded yet, or a download error that IsDone reports, so
			// Update keeps being called.
			LoadedAssetBundle bundle = AssetBundleManager . GetLoadedAssetBundle ( m_AssetBundleName , out m_DownloadingError ) ;
			if ( bundle != null )
			{
				// Loading with sub-assets fills allAssets with the main asset and every sub-asset
				// of the requested type.
				m_Request = bundle . m_AssetBundle . LoadAssetWithSubAssetsAsync ( m_AssetName , m_Type ) ;
				return false ;
			}
			else
				return true ;
		}
		public override bool IsDone ()
		{
			// Return if meeting downloading error.
			// m_DownloadingError might come from the dependency downloading.
			if ( m_Request == null && m_DownloadingError != null )
			{
				Debug . LogError ( m_DownloadingError ) ;
				return true ;
			}

			// Completion needs both a started request and its finish.
			return m_Request != null && m_Request.isDone;
		}
	}
}

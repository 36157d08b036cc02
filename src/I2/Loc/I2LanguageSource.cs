/*
 * Declares contracts for a settable language source, loading assets from bundles, and looking up
 * parameter values.
 */
using System;
using UnityEngine;

namespace I2.Loc
{
	public interface ILanguageSource
	{
		LanguageSourceData SourceData { get; set; }
	}

	public interface IResourceManager_Bundles
	{
		/// <summary>
		/// The type is written in full because plain Object would be ambiguous with both System and
		/// UnityEngine imported.
		/// </summary>
		UnityEngine.Object LoadFromBundle(string path, Type assetType);
	}

	public interface ILocalizationParamsManager
	{
		string GetParameterValue(string Param);
	}
}

/*
 * Deletes a leftover Lookup.bytes file from the app's persistent data folder on construction;
 * Dispose does nothing.
 */
using System.IO;
using CaldaNex.Interfaces;
using UnityEngine;

namespace CaldaNex.Control
{
	public class PersistentStorageController : IPersistentStorageController
	{
		public PersistentStorageController()
		{
			CheckAndDeleteLookupDatabase();
		}

		public void Dispose()
		{
			
		}

		private void CheckAndDeleteLookupDatabase()
		{
			// The path is persistentDataPath, the platform separator, then "Lookup.bytes".
			var path = $"{Application.persistentDataPath}{Path.DirectorySeparatorChar}Lookup.bytes";
			DeleteFile(path);
		}
       
		private void DeleteFile(string path)
		{
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CaldaNex.Interfaces;
using I2.Loc;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace CaldaNex.Control 
{
    /// <summary>
    /// Caches downloads on disk as base64 text files and keeps an index of them in a JSON list
    /// saved under temp.dat.
    /// </summary>
    public class DownloadController : IDownloadController 
    {
        private readonly ICoroutineController _coroutine;

        private const string CachedContent = "temp.dat";
        private List<Content> _content = new List<Content> ();

        /// <summary>
        /// From Download Controller constructor, we are loading all cached content.
        /// </summary>
        /// <param name="coroutineHelper"></param>
        [Inject]
        public DownloadController(ICoroutineController coroutineHelper) 
        {
            _coroutine = coroutineHelper;
            Load ();
        }

        /// <summary>
        /// This method loads all content from some designated folder from System's storage.
        /// After loading the data, we are performing some cleanups on it.
        /// </summary>
        private void Load() 
        {
            // Without an index file the cache starts empty.
            if (PersistentStorage.HasFile (PersistentStorage.eFileType.Persistent, CachedContent, true)) 
            {
                _content = JsonConvert.DeserializeObject<List<Content>> (
                    PersistentStorage.LoadFile (PersistentStorage.eFileType.Persistent, CachedContent, true)
                );

                //All garbage processing performing here.
                for (int i = _content.Count - 1; i >= 0; i--) 
                {
                    if (!PersistentStorage.HasFile (
                        PersistentStorage.eFileType.Persistent,
                        _content[i].localAddress, true
                    )) 
                    {
                        _content.RemoveAt (i); //Just remove the content because we don't have backing file
                    } 
                    else if (_content[i].creationDate + _content[i].duration < DateTime.Now.Ticks) 
                    {
                        DeleteAsset (_content[i]);//Since it's time to delete this content, we remove the file.
                        _content.RemoveAt (i);
                    }
                }
            }
        }

        /// <summary>
        /// This method simply save the cached list into a file.
        /// </summary>
        private void Save() 
        {
            PersistentStorage.SaveFile (
                PersistentStorage.eFileType.Persistent, CachedContent, JsonConvert.SerializeObject (_content), true
            );
        }

        /// <summary>
        /// This method deletes file in device's storage if the file found.
        /// </summary>
        /// <param name="cachedObject"></param>
        private void DeleteAsset(Content cachedObject) 
        {
            if (cachedObject == null || !PersistentStorage.HasFile (
                PersistentStorage.eFileType.Persistent,
                cachedObject.localAddress, true
            )) 
            {
                return;
            }

            PersistentStorage.DeleteFile (PersistentStorage.eFileType.Persistent, cachedObject.localAddress, true);
        }

        /// <summary>
        /// This method saves any content into the device's internal memory. The content is a generic method which can hold any formatted byte data.
        ///
        /// Any downloaded content sent to this method and saved into a file in base64 format. We are using Regex here to replace any character from the
        /// base64 data which can't be used in file name while saving. 
        /// </summary>
        /// <param name="address"></param>
        /// <param name="asset"></param>
        /// <param name="data"></param>
        /// <typeparam name="T"></typeparam>
        private void SaveAsset<T>(Uri address, T asset, byte[] data)
        {
            // File names come from a fresh GUID rather than the URL, so two downloads never share
            // a file name.
            Guid guid = Guid.NewGuid();
            string base64AsFileName = Convert.ToBase64String(guid.ToByteArray());

            // Strips '+', '/' and '=' from the base64 text, which cannot safely appear in a file
            // name; for example "ab+c/d==" becomes "temp_abcd".
            Regex rgx = new Regex("[^a-zA-Z0-9 -]");
            base64AsFileName = "temp_" + rgx.Replace(base64AsFileName, "");

            var cacheObject = new Content()
            {
                webAddress = address,
                creationDate = DateTime.Now.Ticks,
                duration = 12960000000000L, //150 days
                localAddress = base64AsFileName,
                type = typeof(T)
            };

            // At most one entry per URL: an existing entry with a live file wins and the new data
            // is not written.
            int index = _content.FindIndex(x => x.webAddress.Equals(cacheObject.webAddress));

            if(index >= 0)
            {
                if(!PersistentStorage.HasFile(
                    PersistentStorage.eFileType.Persistent,
                    _content[index].localAddress, true))
                {
                    _content.RemoveAt(index);    
                }
                else
                {
                    return;
                }
            }


            _content.Add(cacheObject);
            // The index is saved before the data file is written; if that write fails, Load drops
            // the entry next start because its file is missing.
            Save();

            var base64AsFileContent = Convert.ToBase64String(data);

            PersistentStorage.SaveFile(PersistentStorage.eFileType.Persistent, cacheObject.localAddress, base64AsFileContent, true);
        }

        /// <summary>
        /// This method simply returns any cached data. The data type of result is byte, so we have to process it from outside.
        /// </summary>
        /// <param name="cacheObject"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private bool LoadAsset(Content cacheObject, out byte[] result) 
        {
            // A null entry, a missing file or an expired entry all count as a cache miss, which
            // leads to a fresh download.
            if (cacheObject == null || !PersistentStorage.HasFile (
                PersistentStorage.eFileType.Persistent,
                cacheObject.localAddress, true
            ) || DateTime.Now.Ticks > cacheObject.duration + cacheObject.creationDate) 
            {
                result = null;
                return false;
            }

            try 
            {
                string base64StringLocal = PersistentStorage.LoadFile (
                    PersistentStorage.eFileType.Persistent, 
                    cacheObject.localAddress, true
                );
                result = Convert.FromBase64String (base64StringLocal);
            } 
            catch (Exception) 
            {
                result = null;
            }

            return result != null;
        }

        /// <summary>
        /// This method is used to download and display a sprite from the web. The sprite must be downloaded with an Image on the scene, otherwise
        /// it won't be displayed. This method also brings the cached copy of the image.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="image"></param>
        public void GetImage(Uri address, Image image) 
        {
            if (address == null || String.IsNullOrEmpty(address.AbsoluteUri)) 
            {
                Debug.LogWarning ("Given uri is empty or null.");
                return;
            }

            // Placeholder size only; LoadImage resizes the texture to the decoded image.
            var texture = new Texture2D (2, 2);

            var rawData = _content.FirstOrDefault (x => x.webAddress.AbsoluteUri == address.AbsoluteUri);

            if (LoadAsset(rawData, out var data) &&
                ImageConversion.LoadImage (texture, data)) 
            {
                // Pivot at the centre, (0.5, 0.5).
                var sprite = Sprite.Create (
                    texture,
                    new Rect (0, 0, texture.width, texture.height),
                    Vector2.one * 0.5f);
                image.overrideSprite = sprite;
            }
            else 
            {
                _coroutine.RunCoroutine (GetImageFromAddress (address, image));
            }
        }

        /// <summary>
        /// This method is used to download and display a sprite from the web. The sprite can be returned in Action.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="onComplete"></param>
        public void GetImage(Uri address, Action<Sprite> onComplete) 
        {
            // Unlike the Image overload, this one does not check address for null.
            var texture = new Texture2D (2, 2);


            var rawData = _content.FirstOrDefault (x => x.webAddress.AbsoluteUri == address.AbsoluteUri);

            if (LoadAsset(rawData, out var data) &&
                ImageConversion.LoadImage (texture, data)) 
            {
                var sprite = Sprite.Create (
                    texture,
                    new Rect (0, 0, texture.width, texture.height),
                    Vector2.one * 0.5f);

                onComplete?.Invoke (sprite);
            }
            else 
            {
                _coroutine.RunCoroutine (GetImageFromAddress (address, onComplete));
            }
        }

        /// <summary>
        /// This method is used to download any file in main thread. This method also brings the cached data if available in useful format.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="bytes"></param>
        public void GetBytes(Uri address, Action<byte[]> bytes) 
        {
            if(LoadAsset(_content.FirstOrDefault(x => x.webAddress.AbsoluteUri == address.AbsoluteUri), out var rawData)) 
            {
                bytes?.Invoke(rawData);
            }
            else 
            {
                _coroutine.RunCoroutine (GetDataFromAddress (address, bytes));
            }
        }

        /// <summary>
        /// This method downloads and return text data.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="result"></param>
        public void GetText(Uri address, Action<string> result) 
        {
            // Text is never cached; every call downloads again.
            _coroutine.RunCoroutine (GetTextFromAddress (address, result));
        }

        private IEnumerator GetTextFromAddress(Uri address, Action<string> result) 
        {
            var www = new WWW (address.AbsoluteUri);

            // Yielding the WWW makes the coroutine wait until the request completes.
            while (!www.isDone) 
            {
                yield return www;
            }

            // On error the callback is never invoked, so callers must not wait on it.
            if (!String.IsNullOrWhiteSpace (www.error)) 
            {
                Debug.LogError (www.error);
                yield break;
            }

            result?.Invoke (www.text);
        }

        private IEnumerator GetDataFromAddress(Uri address, Action<byte[]> bytes) 
        {
            var www = new WWW (address.AbsoluteUri);

            while (!www.isDone) 
            {
                yield return www;
            }

            if (!String.IsNullOrWhiteSpace (www.error)) 
            {
                Debug.LogError (www.error);
                yield break;
            }

            var data = www.bytes;

            // Raw bytes are stored as-is; the data array doubles as the asset argument only to set
            // the type.
            SaveAsset(address, data, data);
            
            bytes?.Invoke (data);
        }

        private IEnumerator GetImageFromAddress(Uri address, Image image) 
        {
            var www = new WWW (address.AbsoluteUri);

            while (!www.isDone) 
            {
                yield return www;
            }

            if (!String.IsNullOrWhiteSpace (www.error)) 
            {
                Debug.LogError (www.error);
                yield break;
            }

            var texture = www.texture;

            if (texture == null) 
            {
                Debug.LogError ("No texture found: " + address.AbsoluteUri);
                yield break;
            }

            // Stored as PNG, so cached images load through LoadImage whatever the original format
            // was.
            SaveAsset(address, texture, texture.EncodeToPNG());
            
            var sprite = Sprite.Create (
                texture,
                new Rect (0, 0, texture.width, texture.height),
                Vector2.one * 0.5f);

            // The Image may have been destroyed while the download ran.
            if (image) 
            {
                image.overrideSprite = sprite;
            }
        }

        private IEnumerator GetImageFromAddress(Uri address, Action<Sprite> onComplete) 
        {
            var www = new WWW (address.AbsoluteUri);

            while (!www.isDone) 
            {
                yield return www;
            }

            // This overload reports failure with a null sprite, so callers always get a callback.
            if (!String.IsNullOrWhiteSpace (www.error)) 
            {
                Debug.LogError (www.error);
                onComplete?.Invoke (null);
                yield break;
            }

            var texture = www.texture;

            if (texture == null) 
            {
                Debug.LogError ("No texture found: " + address.AbsoluteUri);
                onComplete?.Invoke (null);
                yield break;
            }

            SaveAsset(address, texture, texture.EncodeToPNG());
            
            var sprite = Sprite.Create (
                texture,
                new Rect (0, 0, texture.width, texture.height),
                Vector2.one * 0.5f);

            onComplete?.Invoke (sprite);
        }

        /// <summary>
        /// Serialized with Json.NET into the index file; ticks are stored as long.
        /// </summary>
        private class Content 
        {
            public Uri webAddress;
            public string localAddress;
            public Type type;

            public long creationDate;
            public long duration;
        }
    }
}

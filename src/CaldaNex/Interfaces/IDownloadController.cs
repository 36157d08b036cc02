/*
 * Downloads from a Uri into a UI Image, or hands a Sprite, raw bytes or text to a callback.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

namespace CaldaNex.Interfaces
{
  public interface IDownloadController
  {
    void GetImage(Uri address, Image image);

    void GetImage(Uri address, Action<Sprite> sprite);

    void GetBytes(Uri address, Action<byte[]> bytes);

    void GetText(Uri address, Action<string> result);
  }
}

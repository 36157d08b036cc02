/*
 * Localization contract for choosing language and source, reading terms, translations, flags and
 * term lists, and clearing its cache. It extends IGSInitialize.
 */
using System.Collections.Generic;
using CaldaNex.Data.Battle;
using CaldaNex.Data.Equipment;
using CaldaNex.Data.Missions;
using CaldaNex.Data.Shop;
using UnityEngine;

namespace CaldaNex.Interfaces
{
  public interface ILocalizationController : IGSInitialize
  {
    string CurrentLanguage { get; set; }

    string CurrentSource { get; set; }

    string CurrentVersion { get; }

    string CurrentGoogleSheetName { get; }

    IEnumerable<string> Languages { get; }

    IEnumerable<string> Sources { get; }

    string GetTerm(string identifier, string category);
    
    /// <summary>
    /// In both GetTranslation overloads parent is optional and defaults to null; the second also
    /// takes a category.
    /// </summary>
    string GetTranslation(string identifier, GameObject parent = null);

    string GetTranslation(string identifier, string category, GameObject parent = null);

    Sprite CurrentFlag { get; }
    
    Sprite GetFlag(string country);
    
    List<string> GetTermsList(string identifier);

    void ResetCache();
  }
}

/*
 * Holds GameSparks connection settings in a ScriptableObject asset; by default it uses device
 * credentials and marks the build as both debug and preview.
 */
using UnityEngine;

#pragma warning disable IDE1006 // Benennungsstile
#pragma warning disable CS0649 // Feld wird nie zugewiesen und hat immer den Standardwert.

public class GamesparksCustomSettings : ScriptableObject
{
    public string ApiKey = "";
    public string ApiSecret = "";
    public string Credential = "device";
    public bool DebugBuild = true;
    public bool PreviewBuild = true;
}

#pragma warning restore CS0649 // Feld wird nie zugewiesen und hat immer den Standardwert.
#pragma warning restore IDE1006 // Benennungsstile

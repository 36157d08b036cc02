// Stand-in for GameSparksSettings, the SDK's settings asset: the game's key and whether it talks to the preview stage.
using UnityEngine;

public class GameSparksSettings : ScriptableObject
{
    public static string ApiKey { get; set; } = "";

    public static bool PreviewBuild { get; set; }
}

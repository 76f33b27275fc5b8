using UnityEngine;

/// <summary>
/// Typed access to the values the game keeps in PlayerPrefs.
/// </summary>
public static class HQPlayerPrefs
{
    private const string MULTIPLAYER_NAME_KEY = "MultiplayerName";

    public static string GetMultiplayerName()
    {
        return PlayerPrefs.GetString(MULTIPLAYER_NAME_KEY, string.Empty);
    }

    public static void SetMultiplayerName(string multiplayerName)
    {
        PlayerPrefs.SetString(MULTIPLAYER_NAME_KEY, multiplayerName);
    }
}

namespace HeroQuest
{
    /// <summary>
    /// The pages MenuNavigationController can show.
    /// </summary>
    public enum MenuPage
    {
        None,
        Landing,
        Multiplayer,
        MultiplayerLobby,
        MultiplayerDirectConnect,
        MultiplayerChooseCharacters
    }
}

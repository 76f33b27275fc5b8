/*
 * Drives the multiplayer lobby through Play with text commands. Start(1) gives the page layout
 * (LobbyPage, direct connect, hero cards); Start(3), used by the Classic tests and the second half
 * of the chat test, gives the panel layout with slots, ready buttons and LaunchButton. Remote
 * players come from "peer" and "listen" commands, and results are read from HQNetworkManager's
 * Players, HQPlayer, HQUIPlayer and the texts, colours and flags of UI objects. Timed steps are
 * checked just short of and just past each delay.
 */
using System.Linq;
using HeroQuest;
using Mirror;
using UnityEngine;
using Xunit;

public class LobbyTests : Play
{
    /// <summary>
    /// Read on each use; the cast requires the active network manager to be an HQNetworkManager.
    /// </summary>
    private static HQNetworkManager Network => (HQNetworkManager)NetworkManager.singleton;

    /// <summary>
    /// Shared setup for tests that need a listening host: Start(1), name on MultiplayerPage, then
    /// host.
    /// </summary>
    private void Host(string name)
    {
        Start(1);
        Do("click MultiplayerButton", "type MultiplayerPage/NameInput " + name, "click HostButton");
    }

    [Fact]
    public void HostingMakesPlayerOneThePartyOwnerPushesTheNameAndCreatesTheConfiguration()
    {
        Host("Ann");
        Assert.True(Shown("LobbyPage"));
        HQPlayer host = Assert.Single(Network.Players);
        Assert.Equal(("Ann", true), (host.GetPlayerName(), host.GetPartyOwner()));
        Assert.Same(host, HQPlayer.GetMyPlayer());
        Assert.True(HQUIPlayer.GetMyUIPlayer().GetIsHost());
        Assert.True(Object.FindObjectOfType<GameConfigurationController>().CharacterControlInitialized());

        // A joining peer gets the default name "Player 2", is not party owner and has no authority
        // on the host's side.
        Do("peer join");
        HQPlayer second = Network.Players[1];
        Assert.Equal(("Player 2", false, false), (second.GetPlayerName(), second.GetPartyOwner(), second.hasAuthority));
        Assert.False(second.GetComponent<HQUIPlayer>().GetIsHost());
    }

    [Fact]
    public void JoiningAListeningHostOpensTheLobbyWithTheHostsPlayerAndConfiguration()
    {
        Start(1);
        // "listen game.test" makes the address reachable; the failure tests use nowhere.test,
        // where nothing listens.
        Do("listen game.test", "click MultiplayerButton", "type MultiplayerPage/NameInput Cy", "click DirectConnectButton",
            "type AddressInput game.test", "click ConnectButton");
        Assert.True(Shown("LobbyPage"));
        HQPlayer me = HQPlayer.GetMyPlayer();
        Assert.Equal(("Cy", true), (me.GetPlayerName(), me.isClientOnly));
        HQPlayer host = Network.Players[0];
        // Players are in joining order: the host, then this client.
        Assert.Equal(new[] { host, me }, Network.Players);
        Assert.Equal(("Player 1", true), (host.GetPlayerName(), host.GetPartyOwner()));
        Assert.Equal(new[] { "Barbarian", "Dwarf", "Elf", "Wizard" }, Children("TurnOrderList", "HeroName"));
        // The client gets no Up/Down buttons, which the host has in
        // TurnOrderRowsFollowTheHostsMoves.
        Assert.False(Shown("UpButton") || Shown("DownButton"));

        Do("enter ChatInput hello");
        Assert.Equal(new[] { "Cy: hello" }, Children("ChatContent"));
        Do("click ChooseCharactersButton");
        Assert.Equal("", Text("Log"));
        // A hero controlled by the host shows its name, with no toggle or rename buttons for the
        // client.
        Assert.Equal(("Player 1", false, false), (Text("Elf/ControllingPlayer"), Shown("Elf/ToggleButton"), Shown("Elf/EditNameButton")));
    }

    [Fact]
    public void DirectConnectFailureShowsTheErrorThenTheDefaultHeaderAfterTwoSeconds()
    {
        Start(1);
        Do("click MultiplayerButton", "click DirectConnectButton", "type AddressInput nowhere.test", "click ConnectButton");
        Assert.Equal("Connecting...", Text("Header"));
        Assert.False(Interactable("ConnectButton"));
        // The attempt fails within 0.05 s, the error stays red for two seconds, then the white
        // default header returns.
        Do("wait 0.05");
        Assert.Equal(("Connection Failed", Color.red), (Text("Header"), Colour("Header")));
        Assert.True(Interactable("ConnectButton"));
        Do("wait 2");
        Assert.Equal(("Direct Connect", Color.white), (Text("Header"), Colour("Header")));
    }

    [Fact]
    public void ClassicJoinIgnoresAnEmptyAddressAndRestoresTheFormTwoSecondsAfterAFailure()
    {
        Start(3);
        Do("click MultiplayerButton", "click MultiplayerPanel/JoinButton", "click JoinPanel/JoinButton");
        // Join with an empty address does nothing: instructions stay and the button stays enabled.
        Assert.True(Shown("Instructions") && Interactable("JoinPanel/JoinButton"));
        Do("type AddressInput nowhere.test", "click JoinPanel/JoinButton");
        Assert.True(Shown("Connecting"));
        Do("wait 0.05");
        Assert.True(Shown("Failed"));
        Assert.False(Interactable("JoinPanel/BackButton"));
        // Back stays disabled after the failure: still off at 1.75 s, on again at 2.05 s.
        Do("wait 1.7");
        Assert.False(Interactable("JoinPanel/BackButton"));
        Do("wait 0.3");
        Assert.True(Shown("Instructions") && Interactable("JoinPanel/BackButton"));
        Assert.False(Shown("Failed"));
    }

    [Fact]
    public void ClassicLobbyShowsSlotsReadinessAndTheLaunchButtonAndFollowsLeavers()
    {
        Start(3);
        Do("click MultiplayerButton", "type MultiplayerPanel/NameInput Ann", "click HostButton", "peer join");
        // Only as many slots as players show, and the header counts ready players over players.
        Assert.Equal(("Ann", "Player 2"), (Text("Slot1/Name"), Text("Slot2/Name")));
        Assert.False(Shown("Slot3") || Shown("Slot4"));
        Assert.Equal("Ann's Lobby (0/2)", Text("Header"));
        Assert.True(Interactable("Slot1/ReadyButton"));
        Assert.False(Interactable("Slot2/ReadyButton") || Interactable("LaunchButton"));
        Color initial = Colour("LaunchButton");

        // Peer 1 is the first joined peer, shown in Slot2.
        Do("peer 1 ready");
        Assert.Equal(Color.green, Colour("Slot2/ReadyButton"));
        Assert.Equal("Ann's Lobby (1/2)", Text("Header"));
        // At 1/2 the launch button keeps its colour; it turns green and clickable only at 2/2.
        Assert.Equal(initial, Colour("LaunchButton"));
        Do("click Slot1/ReadyButton");
        Assert.Equal(("Ann's Lobby (2/2)", Color.green), (Text("Header"), Colour("LaunchButton")));
        Assert.True(Interactable("LaunchButton"));
        // A second click un-readies, and launching is blocked again.
        Do("click Slot1/ReadyButton");
        Assert.NotEqual(Color.green, Colour("Slot1/ReadyButton"));
        Assert.False(Interactable("LaunchButton"));

        Do("peer 1 leave");
        // Leaving hides the peer's slot and the count drops to 0/1.
        Assert.False(Shown("Slot2"));
        Assert.Equal("Ann's Lobby (0/1)", Text("Header"));
        // A Leave from a fresh RemoteClient must not remove the host's own player.
        new RemoteClient().Leave();
        Assert.Single(Network.Players);
        // Alone, the host's own ready is enough to launch; leaving the lobby empties Players and
        // clears GetMyPlayer.
        Do("click Slot1/ReadyButton", "click LaunchButton");
        Assert.True(Shown("CharacterPanel"));
        Do("click CharacterPanel/BackButton", "click LeaveButton");
        Assert.True(Shown("MultiplayerPanel"));
        Assert.False(Shown("LobbyPanel"));
        Assert.Empty(Network.Players);
        Assert.Null(HQPlayer.GetMyPlayer());
    }

    [Fact]
    public void ClassicClientSeesNoLaunchButtonAndLeavesToTheMultiplayerPanel()
    {
        Start(3);
        Do("listen game.test", "click MultiplayerButton", "type MultiplayerPanel/NameInput Dee", "click MultiplayerPanel/JoinButton",
            "type AddressInput game.test", "click JoinPanel/JoinButton");
        // The client sees the host's default name in Slot1, its own in Slot2, and the header built
        // from the host's name.
        Assert.Equal(new[] { "Player 1", "Dee", "Player 1's Lobby (0/2)" }, new[] { Text("Slot1/Name"), Text("Slot2/Name"), Text("Header") });
        Assert.False(Shown("LaunchButton"));
        Do("click LeaveButton");
        Assert.True(Shown("MultiplayerPanel"));
        Assert.Null(HQPlayer.GetMyPlayer());
    }

    [Fact]
    public void ChatSendsOnReturnDropsEmptyTextAndCapsTheLines()
    {
        Host("Ann");
        // "type" fills the field without sending; "enter" sends on Return, and an empty entry
        // sends nothing, giving two lines.
        Do("type ChatInput not sent", "enter ChatInput hello", "enter ChatInput ", "peer join", "peer 1 chat hi");
        Assert.Equal(new[] { "Ann: hello", "Player 2: hi" }, Children("ChatContent"));
        Assert.Equal("", Text("ChatInput"));
        for (int i = 1; i <= 10; i++)
        {
            Do("enter ChatInput line " + i);
        }

        string[] lines = Children("ChatContent");
        Assert.Equal(8, lines.Length);
        Assert.Equal("Ann: line 10", lines.Last());

        Start(3);
        Do("click MultiplayerButton", "type MultiplayerPanel/NameInput Ann", "click HostButton", "enter ChatInput hey");
        // This layout shows two spaces in place of the sender's name.
        Assert.Equal(new[] { "  hey" }, Children("ChatContent"));
        PlayerChatRelay relay = HQPlayer.GetMyPlayer().GetComponent<PlayerChatRelay>();
        for (int i = 1; i <= 10; i++)
        {
            relay.ClientRedirectChat("line " + i);
        }

        EngineLoop.RunFrame(Commands.FrameStep);
        lines = Children("ChatContent");
        Assert.Equal(("  line 3", "  line 10", 8), (lines[0], lines.Last(), lines.Length));
    }

    [Fact]
    public void HeroCardsShowTextureNameAndControllerAndTheHostPassesControl()
    {
        Host("Ann");
        Do("peer join", "click ChooseCharactersButton");
        // The card texture is named after the hero plus "Card".
        Assert.Equal("ElfCard", Commands.Find("Elf/CardFrame/CardImage").GetComponent<UnityEngine.UI.RawImage>().texture.name);
        Assert.Equal(("Elf", "Ann"), (Text("Elf/Name"), Text("Elf/ControllingPlayer")));
        Assert.True(Shown("Elf/EditNameButton") && Shown("Elf/ToggleButton"));

        // Toggling passes the Elf to Player 2, which hides the host's rename button; toggling
        // again gives it back.
        Do("click Elf/ToggleButton");
        Assert.Equal("Player 2", Text("Elf/ControllingPlayer"));
        Assert.False(Shown("Elf/EditNameButton"));
        Do("click Elf/ToggleButton");
        Assert.Equal("Ann", Text("Elf/ControllingPlayer"));

        // Editing swaps the label for an input prefilled with the current name; saving writes it
        // back and swaps again.
        Do("click Dwarf/EditNameButton");
        Assert.Equal("Dwarf", Text("Dwarf/NameInput"));
        Assert.False(Shown("Dwarf/Name"));
        Do("type Dwarf/NameInput Gimli", "click Dwarf/SaveNameButton");
        Assert.Equal("Gimli", Text("Dwarf/Name"));
        Assert.False(Shown("Dwarf/NameInput"));
    }

    [Fact]
    public void TogglingWrapsRoundThePlayersAndTurnOrderEndsDoNotMove()
    {
        Host("Ann");
        Do("peer join", "peer join");
        var configuration = Object.FindObjectOfType<GameConfigurationController>();
        HQUIPlayer me = HQUIPlayer.GetMyUIPlayer();
        // Select is lazy, so each toggle runs as ToArray enumerates: Wizard goes to players 1, 2,
        // then wraps to 0.
        var controllers = Enumerable.Range(0, 3).Select(i =>
        {
            me.RequestToggleControllingPlayer(ConfiguredHeroType.Wizard);
            return configuration.GetPlayerControllingHero(ConfiguredHeroType.Wizard);
        });
        Assert.Equal(new[] { Network.Players[1], Network.Players[2], Network.Players[0] }, controllers.ToArray());

        // Moving the first hero up or the last down leaves the order unchanged.
        me.RequestAlterTurnOrder(ConfiguredHeroType.Barbarian, TurnOrderMoveDirection.Up);
        me.RequestAlterTurnOrder(ConfiguredHeroType.Wizard, TurnOrderMoveDirection.Down);
        Assert.Equal(new[] { ConfiguredHeroType.Barbarian, ConfiguredHeroType.Dwarf, ConfiguredHeroType.Elf, ConfiguredHeroType.Wizard },
            configuration.GetHeroTurnOrder());
    }

    [Fact]
    public void TurnOrderRowsFollowTheHostsMoves()
    {
        Host("Ann");
        Assert.Equal(new[] { "Barbarian", "Dwarf", "Elf", "Wizard" }, Children("TurnOrderList", "HeroName"));
        Transform list = Commands.Find("TurnOrderList").transform;
        // The top row's Up button is disabled.
        Assert.False(FindBelow(list.GetChild(0), "UpButton").GetComponent<UnityEngine.UI.Button>().interactable);
        // Down on row 0 swaps Barbarian and Dwarf; Up on row 2 then lifts Elf above Barbarian.
        Click(FindBelow(list.GetChild(0), "DownButton"));
        Assert.Equal(new[] { "Dwarf", "Barbarian", "Elf", "Wizard" }, Children("TurnOrderList", "HeroName"));
        Click(FindBelow(list.GetChild(2), "UpButton"));
        Assert.Equal(new[] { "Dwarf", "Elf", "Barbarian", "Wizard" }, Children("TurnOrderList", "HeroName"));
    }
}

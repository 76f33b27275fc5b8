using System.Linq;
using HeroQuest;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The game's scenes in build order, built in code with the objects and wiring their scripts need.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        SceneManager.buildOrder.Clear();
        SceneManager.buildOrder.Add(Splash<HeroQuest.SplashNavigator>);
        SceneManager.buildOrder.Add(Menu);
        SceneManager.buildOrder.Add(Splash<global::SplashNavigator>);
        SceneManager.buildOrder.Add(ClassicMenu);
        SceneManager.buildOrder.Add(Board);
    }

    private static void Splash<T>() where T : MonoBehaviour
    {
        GameObject canvas = Canvas();
        RawImage logo = Node("Logo", canvas).AddComponent<RawImage>();
        logo.texture = Placeholder("Logo");
        Node("Splash").AddComponent<T>().With("logoImage", logo);
    }

    /// <summary>
    /// The network manager with the player prefab; the namespaced menu also hands the player the
    /// game configuration prefab.
    /// </summary>
    private static void Network(bool withConfiguration)
    {
        GameObject player = Prefab("Player");
        player.AddComponent<NetworkIdentity>();
        player.AddComponent<HQPlayer>();
        HQUIPlayer uiPlayer = player.AddComponent<HQUIPlayer>();
        player.AddComponent<PlayerChatRelay>();
        if (withConfiguration)
        {
            GameObject configuration = Prefab("GameConfiguration");
            configuration.AddComponent<NetworkIdentity>();
            configuration.AddComponent<GameConfigurationController>();
            uiPlayer.With("gameConfigurationPrefab", configuration);
        }

        Node("NetworkManager").AddComponent<HQNetworkManager>().playerPrefab = player;
    }

    private static GameObject ChatLinePrefab()
    {
        GameObject line = Prefab("ChatLine");
        line.AddComponent<Text>();
        return line;
    }

    private static (GameObject content, TMP_InputField input) Chat(GameObject page)
    {
        GameObject scroll = Node("Chat", page);
        scroll.AddComponent<ScrollRect>();
        return (Node("ChatContent", scroll), Input("ChatInput", page));
    }

    private static void Menu()
    {
        Network(true);
        GameObject canvas = Canvas();
        MenuNavigationController menu = canvas.AddComponent<MenuNavigationController>();
        TMP_Text version = Label("Version", canvas);
        canvas.AddComponent<VersionUpdater>().With("versionTMPTextBoxes", new[] { version });

        GameObject landing = Node("LandingPage", canvas);
        Button("MultiplayerButton", landing, "Multiplayer", menu.NavigateToMultiplayerPage);
        Button("QuitButton", landing, "Quit", menu.QuitGame);

        GameObject multiplayer = Node("MultiplayerPage", canvas, false);
        TMP_InputField hostName = Input("NameInput", multiplayer);
        hostName.gameObject.AddComponent<MultiplayerNamePersistence>().With("playerNameField", hostName);
        MultiplayerHostGameController host = multiplayer.AddComponent<MultiplayerHostGameController>().With("playerNameInputField", hostName);
        Button("HostButton", multiplayer, "Host", host.HostGame);
        Button("DirectConnectButton", multiplayer, "Direct Connect", menu.NavigateToMultiplayerDirectConnect);
        Button("BackButton", multiplayer, "Back", menu.NavigateToLandingPage);

        GameObject direct = Node("DirectConnectPage", canvas, false);
        TMP_Text header = Label("Header", direct, "Direct Connect");
        TMP_InputField clientName = Input("NameInput", direct);
        clientName.gameObject.AddComponent<MultiplayerNamePersistence>().With("playerNameField", clientName);
        TMP_InputField address = Input("AddressInput", direct);
        MultiplayerClientGameController client = direct.AddComponent<MultiplayerClientGameController>();
        Button connect = Button("ConnectButton", direct, "Connect", client.AttemptConnect);
        Button back = Button("BackButton", direct, "Back", menu.NavigateToMultiplayerPage);
        client.With("addressInput", address).With("headerTextField", header).With("playerNameInput", clientName)
            .With("disableControls", new Selectable[] { address, connect, back });

        GameObject lobby = Node("LobbyPage", canvas, false);
        (GameObject chatContent, TMP_InputField chatInput) = Chat(lobby);
        lobby.AddComponent<PlayerChatUIController>().With("maxDisplayMessages", 8).With("chatElementParent", chatContent)
            .With("newChatPrefab", ChatLinePrefab()).With("chatInputText", chatInput);
        GameObject turnOrder = Node("TurnOrder", lobby);
        turnOrder.AddComponent<PlayerTurnOrderControl>().With("turnOrderContainer", Node("TurnOrderList", turnOrder))
            .With("turnOrderElementPrefab", TurnOrderRowPrefab());
        Button("ChooseCharactersButton", lobby, "Characters", menu.NavigateToMultiplayerChooseCharacters);

        GameObject characters = Node("ChooseCharactersPage", canvas, false);
        Button("BackButton", characters, "Back", menu.NavigateToMultiplayerLobby);
        foreach (ConfiguredHeroType hero in new[] { ConfiguredHeroType.Barbarian, ConfiguredHeroType.Dwarf, ConfiguredHeroType.Elf, ConfiguredHeroType.Wizard })
        {
            HeroCard(characters, hero);
        }

        menu.With("landingPage", landing).With("multiplayerPage", multiplayer).With("multiplayerLobby", lobby)
            .With("multiplayerDirectConnectPage", direct).With("multiplayerChooseCharactersPage", characters);
    }

    private static GameObject TurnOrderRowPrefab()
    {
        GameObject row = Prefab("TurnOrderRow");
        PlayerTurnOrderElement element = row.AddComponent<PlayerTurnOrderElement>();
        element.With("heroNameText", Label("HeroName", row)).With("buttonClickAudio", new AudioClip())
            .With("upButton", Button("UpButton", row, "Up", element.RequestMoveUp))
            .With("downButton", Button("DownButton", row, "Down", element.RequestMoveDown));
        return row;
    }

    private static void HeroCard(GameObject page, ConfiguredHeroType hero)
    {
        GameObject card = Node(hero.ToString(), page);
        CharacterChooserUiControl control = card.AddComponent<CharacterChooserUiControl>();
        GameObject frame = Node("CardFrame", card);
        frame.Sized(300, 200);
        RawImage image = Node("CardImage", frame).AddComponent<RawImage>();
        image.gameObject.AddComponent<ScaleGameObjectToSquareToFit>();
        control.With("characterCardTexture", Placeholder(hero + "Card")).With("characterCardImage", image).With("configuredHero", hero)
            .With("characterNameText", Label("Name", card)).With("characterNameInputField", Input("NameInput", card))
            .With("characterNameEditButton", Button("EditNameButton", card, "Edit", control.StartEditCharacterName))
            .With("characterNameSaveButton", Button("SaveNameButton", card, "Save", control.SaveEditCharacterName))
            .With("controllingPlayerToggleButton", Button("ToggleButton", card, "Next Player", control.ToggleControllingPlayer))
            .With("controllingPlayerNameText", Label("ControllingPlayer", card)).With("buttonClickAudioClip", new AudioClip());
    }

    private static void ClassicMenu()
    {
        Network(false);
        GameObject canvas = Canvas();
        MainMenuNavigator navigator = canvas.AddComponent<MainMenuNavigator>();

        GameObject landing = Node("LandingPanel", canvas);
        Button("MultiplayerButton", landing, "Multiplayer", navigator.MultiplayerPage);
        Button("QuitButton", landing, "Quit", navigator.ApplicationQuit);
        Button("StudioButton", landing, "Studio", navigator.LinkToIxvoTo);
        Button("PatreonButton", landing, "Patreon", navigator.LinkToPatreon);

        GameObject multiplayer = Node("MultiplayerPanel", canvas, false);
        HostLobbyMenu host = multiplayer.AddComponent<HostLobbyMenu>().With("playerNameInput", ClassicNameInput(multiplayer));
        Button("HostButton", multiplayer, "Host", host.OnHostGame);
        Button("JoinButton", multiplayer, "Join", navigator.MultiplayerJoinGamePage);
        Button("BackButton", multiplayer, "Back", navigator.LandingPage);

        GameObject join = Node("JoinPanel", canvas, false);
        ClassicNameInput(join);
        JoinLobbyMenu joinMenu = join.AddComponent<JoinLobbyMenu>();
        joinMenu.With("addressInput", Input("AddressInput", join))
            .With("joinButton", Button("JoinButton", join, "Join", joinMenu.Join))
            .With("backButton", Button("BackButton", join, "Back", navigator.MultiplayerPage))
            .With("connectInstructionsDisplay", Label("Instructions", join, "Enter the host's address").gameObject)
            .With("attemptingConnectDisplay", Label("Connecting", join, "Connecting...").gameObject)
            .With("connectionFailedDisplay", Label("Failed", join, "Connection failed").gameObject);

        GameObject lobby = Node("LobbyPanel", canvas, false);
        GameLobby gameLobby = lobby.AddComponent<GameLobby>();
        GameObject[] slots = Enumerable.Range(1, 4).Select(i => Node("Slot" + i, lobby)).ToArray();
        gameLobby.With("lobbyHeaderText", Label("Header", lobby)).With("playerPanel", slots)
            .With("playerNameDisplays", slots.Select(s => Label("Name", s)).ToArray())
            .With("playerReadyButtons", slots.Select(s => Button("ReadyButton", s, "Ready", gameLobby.ToggleReadyState)).ToArray())
            .With("launchGameButton", Button("LaunchButton", lobby, "Launch", navigator.MultiplayerCharacterControlPage));
        Button("LeaveButton", lobby, "Leave", gameLobby.LeaveLobby);
        (GameObject chatContent, TMP_InputField chatInput) = Chat(lobby);
        lobby.AddComponent<PlayerChat>().With("maxChatMessages", 8).With("chatElementParent", chatContent)
            .With("newChatRecordPrefab", ChatLinePrefab()).With("textInputField", chatInput);

        GameObject characters = Node("CharacterPanel", canvas, false);
        Button("BackButton", characters, "Back", navigator.MultiplayerLobbyPage);
        GameObject portraitFrame = Node("PortraitFrame", characters);
        portraitFrame.Sized(400, 600);
        Node("Portrait", portraitFrame).AddComponent<ScaleWidthBasedOnHeight>();

        navigator.With("landingPagePanel", landing).With("multiplayerPagePanel", multiplayer).With("multiplayerJoinGamePanel", join)
            .With("multiplayerLobbyPanel", lobby).With("multiplayerCharacterSelectPanel", characters);
    }

    /// <summary>
    /// A name field whose end of edit saves the name, as the scene wires it.
    /// </summary>
    private static TMP_InputField ClassicNameInput(GameObject panel)
    {
        TMP_InputField input = Input("NameInput", panel);
        MultiplyerNamePersistence persistence = input.gameObject.AddComponent<MultiplyerNamePersistence>().With("multiplayerUserName", input);
        input.onEndEdit.AddListener(text => persistence.SaveMultiplayerName());
        return input;
    }

    /// <summary>
    /// Three heroes in room A, a wall between room A and room B, and room C open to room A.
    /// </summary>
    private static void Board()
    {
        GameObject canvas = Canvas();
        LayerMask.SetLayerName(8, "Wall");
        GameObject board = Node("Board");
        UserActor[] heroes = new[] { "Barbarian", "Dwarf", "Elf" }.Select((name, i) => Hero(board, name, new Vector3(i, 0, 0))).ToArray();
        GameTurnTracker tracker = board.AddComponent<GameTurnTracker>().With("userActors", heroes);
        UserActorTurnManager turns = board.AddComponent<UserActorTurnManager>();
        board.AddComponent<EnemyTurnManager>();
        Button("EndTurnButton", canvas, "End Turn", tracker.EndCurrentPlayerTurn);
        Button("RollButton", canvas, "Roll Movement", turns.RollMovement);
        Button("StepButton", canvas, "Step", turns.DecrementMovementRemaining);

        Room(board, "RoomA", new Vector3(1, 0, 1));
        Room(board, "RoomB", new Vector3(8, 0, 0));
        Room(board, "RoomC", new Vector3(1, 0, 6));
        GameObject wall = Room(board, "WallAB", new Vector3(4.8f, 0, 0));
        wall.layer = 8;
        wall.transform.position = new Vector3(5, 0, 0);
        wall.AddComponent<BoxCollider>().size = new Vector3(0.2f, 2, 6);

        board.AddComponent<VisibilityDiscoverer>().With("discoverFromPoints", heroes.Select(h => h.CenterMass).ToArray());
    }

    private static UserActor Hero(GameObject board, string name, Vector3 position)
    {
        GameObject hero = Node(name, board);
        hero.transform.position = position;
        Node("Center", hero).transform.position = position;
        return hero.AddComponent<UserActor>().With("centerMass", hero.transform.GetChild(0));
    }

    /// <summary>
    /// An area whose Visual child shows once its check point is seen.
    /// </summary>
    private static GameObject Room(GameObject board, string name, Vector3 checkPoint)
    {
        GameObject room = Node(name, board);
        Node("CheckPoint", room).transform.position = checkPoint;
        room.AddComponent<VisibilityActivator>().With("activateObjects", new[] { Node("Visual", room) })
            .With("visibilityCheckPoints", new[] { room.transform.GetChild(0) });
        return room;
    }
}

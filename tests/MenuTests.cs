/*
 * Drives the menu scenes end to end through the Play helpers: each test loads a scene by build
 * index and issues typed commands such as clicks, waits and typing. It then checks which named
 * objects are shown, along with their text, colours and sizes. Scenes 0 and 2 behave as splash
 * screens, 1 and 3 as two menu layouts, and 4 shows the on-screen log. The saved-name test depends
 * on a name outliving a fresh Start, so its steps must run in the order written.
 */
using System;
using System.IO;
using HeroQuest;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    public void SplashFadesTheLogoInAndOutThenLoadsTheNextScene(int splash)
    {
        // Running the same timing checks from build index 0 and 2 shows that both splash scenes
        // fade alike.
        Start(splash);
        Do("wait 1.5");
        // At 1.5 seconds the logo is partway through fading in, so a middle band of alpha is
        // accepted rather than an exact value.
        float alpha = Colour("Logo").a;
        Assert.InRange(alpha, 0.3f, 0.7f);
        Do("wait 1");
        Assert.Equal(1f, Colour("Logo").a);
        // At 4 seconds the logo is fading out but the scene is unchanged; by 5.5 seconds the next
        // build index is active and the logo is gone.
        Do("wait 1.5");
        Assert.InRange(Colour("Logo").a, 0f, 0.7f);
        Assert.Equal(splash, SceneManager.GetActiveScene().buildIndex);
        Do("wait 1.5");
        Assert.Equal(splash + 1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Shown("Logo"));
    }

    [Fact]
    public void ClassicMenuNavigatesBetweenPanelsOpensLinksAndQuits()
    {
        Start(3);
        Do("click MultiplayerButton");
        Assert.True(Shown("MultiplayerPanel"));
        Assert.False(Shown("LandingPanel"));
        Do("click MultiplayerPanel/JoinButton");
        Assert.True(Shown("MultiplayerPanel") && Shown("JoinPanel"));
        Do("click JoinPanel/BackButton");
        Assert.False(Shown("JoinPanel"));
        Do("click MultiplayerPanel/BackButton");
        Assert.True(Shown("LandingPanel"));

        // The link buttons are observed through console output, so standard output is captured
        // around the two clicks and restored before the asserts.
        var printed = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(printed);
        Do("click StudioButton", "click PatreonButton");
        Console.SetOut(console);
        Assert.Contains("Open URL: http://www.studio.example", printed.ToString());
        Assert.Contains("Open URL: https://www.patreon.com/bePatron", printed.ToString());

        Do("click QuitButton");
        // Quitting only sets a flag on the engine loop and writes to the on-screen log, so the
        // test keeps running afterwards.
        Assert.True(EngineLoop.QuitRequested);
        Assert.Contains("Closing Application.", Text("Log"));
    }

    [Fact]
    public void MenuShowsDirectConnectOverTheMultiplayerPageAndQuits()
    {
        Start(1);
        Assert.True(Shown("LandingPage"));
        Do("click MultiplayerButton", "click DirectConnectButton");
        Assert.True(Shown("MultiplayerPage") && Shown("DirectConnectPage"));
        Do("click DirectConnectPage/BackButton");
        Assert.True(Shown("MultiplayerPage"));
        Assert.False(Shown("DirectConnectPage"));
        Do("click MultiplayerPage/BackButton");
        Assert.True(Shown("LandingPage"));
        Assert.False(Shown("MultiplayerPage"));
        Do("click QuitButton");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void DirectConnectReachedFromAnotherPageShowsNoPageAndTheSamePageIsNotReopened()
    {
        Start(1);
        // Calls the controller directly instead of clicking, which reaches states that no button
        // offers.
        var menu = UnityEngine.Object.FindObjectOfType<MenuNavigationController>();
        menu.NavigateToMultiplayerPage();
        Commands.Find("MultiplayerPage/NameInput").GetComponent<TMP_InputField>().text = "unsaved";
        // Navigating to the page that is already shown must leave it untouched, and the unsaved
        // text in the name field proves this.
        menu.NavigateToMultiplayerPage();
        Assert.Equal("unsaved", Text("MultiplayerPage/NameInput"));

        menu.NavigateToLandingPage();
        // From the landing page, direct connect is expected to close the current page without
        // opening the direct connect page.
        menu.NavigateToMultiplayerDirectConnect();
        Assert.False(Shown("LandingPage") || Shown("DirectConnectPage"));
    }

    [Fact]
    public void SavedNameFillsEveryNameFieldAndSurvivesARestart()
    {
        Start(1);
        // A name typed on this scene's multiplayer page must also fill the direct connect page's
        // field.
        Do("click MultiplayerButton", "type MultiplayerPage/NameInput Ann", "click DirectConnectButton");
        Assert.Equal("Ann", Text("DirectConnectPage/NameInput"));

        // After a restart into the other layout the name Ann is still there, so it is stored
        // outside the scene; typing Bob then replaces it for the next restart.
        Start(3);
        Do("click MultiplayerButton");
        Assert.Equal("Ann", Text("MultiplayerPanel/NameInput"));
        Do("type MultiplayerPanel/NameInput Bob", "click MultiplayerPanel/JoinButton");
        Assert.Equal("Bob", Text("JoinPanel/NameInput"));

        Start(3);
        Do("click MultiplayerButton");
        Assert.Equal("Bob", Text("MultiplayerPanel/NameInput"));
    }

    [Fact]
    public void VersionLabelShowsTheBuildVersion()
    {
        Start(1);
        Assert.Equal("0.1.0", Text("Version"));
    }

    [Fact]
    public void SquaresFitTheShorterSideOfTheirParent()
    {
        Start(3);
        Do("click MultiplayerButton", "click HostButton", "click Slot1/ReadyButton", "click LaunchButton");
        // The frame is set to 500.4 tall and 300.6 wide, so its shorter side is 300.6 and the
        // square is expected to be 301 by 301 once the short wait lets the layout update.
        Commands.Find("PortraitFrame").GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 500.4f);
        Commands.Find("PortraitFrame").GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 300.6f);
        Do("wait 0.05");
        Rect portrait = Commands.Find("Portrait").GetComponent<RectTransform>().rect;
        Assert.Equal((301f, 301f), (portrait.width, portrait.height));

        Start(1);
        Do("click MultiplayerButton", "click HostButton", "click ChooseCharactersButton");
        // In the other menu the character card image is expected to be square as well, at 200 by
        // 200.
        Rect card = Commands.Find("Elf/CardFrame/CardImage").GetComponent<RectTransform>().rect;
        Assert.Equal((200f, 200f), (card.width, card.height));
    }

    [Fact]
    public void LogShowsTheLatestLinesOnScreen()
    {
        Start(4);
        for (int i = 1; i <= 15; i++)
        {
            Debug.Log("line " + i);
        }

        string[] lines = Text("Log").Split('\n');
        Assert.Equal(10, lines.Length);
        Assert.Equal(("line 6", "line 15"), (lines[0], lines[9]));
    }
}

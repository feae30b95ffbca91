// The online menu's panels and the reload of the scene "Menu", through the app's scene and commands.
using Kart;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Lists the active LobbyUI panels in the fixed order main, browse, room, score, each followed
    /// by a space except score. For example, only Lobby active gives "browse ".
    /// </summary>
    private static string ActivePanels()
    {
        LobbyUI ui = GameObject.FindGameObjectWithTag("ForTheLobbyUI").GetComponent<LobbyUI>();
        return (ui.OnlineMainMenu.activeSelf ? "main " : "") + (ui.Lobby.activeSelf ? "browse " : "") + (ui.roomMenu.activeSelf ? "room " : "") + (ui.ScoreMenu.activeSelf ? "score" : "");
    }

    [Fact]
    public void Job08_PanelsAndMenuScene()
    {
        InProcessApp app = new InProcessApp();
        app.Run("click reloadLobbyButton");
        Assert.Equal("browse ", ActivePanels());
        app.Run("click quitLobby");
        Assert.Equal("main ", ActivePanels());

        // Both are read before the MainMenu click. The asserts then expect this Multiplayer to
        // stay alive, the old LobbyUI to be gone, and the kept object to point at the LobbyUI now
        // tagged in the scene.
        Multiplayer kept = Multiplayer.Instance;
        LobbyUI old = kept.lobbyui;
        app.Run("click MainMenu", "wait 0.1");

        Assert.True(kept);
        Assert.False(old);
        Assert.Equal(GameObject.FindGameObjectWithTag("ForTheLobbyUI").GetComponent<LobbyUI>(), kept.lobbyui);
        Assert.Equal("main ", ActivePanels());
    }
}

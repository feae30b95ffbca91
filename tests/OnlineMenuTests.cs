// Jobs 1 to 13: the online menu, the lobby, the relay and the launch, with one app process per player.
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Kart;
using TMPro;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using UnityEngine;
using Xunit;

public class OnlineMenuTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own directory. Every host,
    /// guest and plain process started within one test shares it.
    /// </summary>
    private readonly string dir = AppProcess.NewStandInDir();

    /// <summary>
    /// Host and Guest pass this test's directory, so the processes of one test work together.
    /// </summary>
    private AppProcess Host(string name)
    {
        return AppProcess.Host(dir, name);
    }

    private AppProcess Guest(string name)
    {
        return AppProcess.Guest(dir, name);
    }

    [Fact]
    public void Job01_SignIn()
    {
        using AppProcess app = new AppProcess(dir);
        app.WaitFor("Signed in as ");
    }

    [Fact]
    public void Job02_PlayerNameKept()
    {
        // The host process is disposed at once. A fresh process in the same directory must still
        // show the name Alice, so the name is kept there and not only in memory.
        using (Host("Alice"))
        {
        }
        using AppProcess again = new AppProcess(dir);
        again.WaitToSee("name", "name input \"Alice\"");
    }

    [Fact]
    public void Job03_CreateRoom()
    {
        using AppProcess host = Host("Alice");
        host.WaitToSee("Player(Clone)", "NameTXT \"Alice\"");
        host.WaitToSee("LaunchGameBtn", "LaunchButton button");
    }

    [Fact]
    public void Job04_BrowseRooms()
    {
        using AppProcess host = Host("Alice");
        using AppProcess guest = new AppProcess(dir);
        guest.Type("click reloadLobbyButton");
        // The listing must show the host's room with one player out of a maximum of 15.
        guest.WaitToSee("lobbyTransform", "RoomName \"Alice's room\"\n    playercount \"1\"\n    playermax \"15\"");
    }

    [Fact]
    public void Job05_JoinListedRoom()
    {
        using AppProcess host = Host("Alice");
        using AppProcess guest = Guest("Bob");
        guest.WaitToSee("roomName", "roomName \"Alice's room\"");
        guest.WaitToSee("Player(Clone)#2", "NameTXT \"Bob\"");
        host.WaitToSee("Player(Clone)#2", "NameTXT \"Bob\"");
        // The check runs over the combined output of both processes.
        Assert.DoesNotContain("is not allowed to write", host.Output + guest.Output);
    }

    [Fact]
    public void Job06_QuickJoin()
    {
        using AppProcess guest = new AppProcess(dir);
        guest.Type("type name Bob", "click quickJoinGame");
        // With no lobby open, quick join must report the failure and stay on the online main menu.
        guest.WaitFor("no lobby found");
        guest.WaitToSee("LobbyUI", "LobbyUI\n  OnlineMainMenu");

        using AppProcess host = Host("Alice");
        // Once a host exists, the same click joins its room, and the host's count rises to 2.
        guest.Type("click quickJoinGame");
        guest.WaitToSee("roomName", "roomName \"Alice's room\"");
        host.WaitToSee("PlayerCanvas", "playerNumberTXT \"2\"");
    }

    [Fact]
    public void Job07_LeaveRoom()
    {
        using AppProcess host = Host("Alice");
        using AppProcess guest = Guest("Bob");
        guest.Type("click quitRoom");
        guest.WaitToSee("LobbyUI", "LobbyUI\n  OnlineMainMenu");
        host.WaitToSee("PlayerCanvas", "playerNumberTXT \"1\"");
        guest.Type("click reloadLobbyButton");
        guest.WaitToSee("lobbyTransform", "playercount \"1\"");
        // After leaving, the guest must no longer log that it sends its heartbeat.
        Assert.DoesNotContain("sends its heartbeat", guest.Output);
    }

    [Fact]
    public void Job09_LobbyKeptAlive()
    {
        using AppProcess host = Host("Alice");
        // The listing is only checked after 35 seconds. The room must still be listed then, while
        // the host process runs.
        Thread.Sleep(35000);
        using AppProcess guest = new AppProcess(dir);
        guest.Type("click reloadLobbyButton");
        guest.WaitToSee("lobbyTransform", "RoomName \"Alice's room\"");
    }

    [Fact]
    public async Task Job10_DeleteLobby()
    {
        using InProcessApp app = new InProcessApp();
        app.Run("type name Alice", "click createLobbyButton");
        // Single needs exactly one lobby in the query, so a lobby left over from elsewhere would
        // fail this test.
        Assert.Single((await LobbyService.Instance.QueryLobbiesAsync()).Results);

        Multiplayer.Instance.deleteLobby();

        Assert.Empty((await LobbyService.Instance.QueryLobbiesAsync()).Results);
    }

    [Fact]
    public async Task Job11_UpdatePlayerData()
    {
        using InProcessApp app = new InProcessApp();
        app.Run("type name Alice", "click createLobbyButton");

        // refreshData must add "new data key" and drop "existing data key" from the player's data.
        // Both checks read the lobby back from the service.
        Multiplayer.Instance.refreshData();

        Player me = (await LobbyService.Instance.QueryLobbiesAsync()).Results.Single().Players.Single();
        Assert.Equal("new data value", me.Data["new data key"].Value);
        Assert.False(me.Data.ContainsKey("existing data key"));
    }

    [Fact]
    public void Job12_Launch()
    {
        using AppProcess host = Host("Alice");
        using AppProcess guest = Guest("Bob");
        host.Type("click LaunchButton");
        foreach (AppProcess app in new[] { host, guest })
        {
            app.WaitToSee("InGame", "RollDiceScene");
            // Each seat starts the game with 5 dice. Seats 1 and 2 hold the host and the guest in
            // the order they joined.
            app.WaitToSee("NBDicteInRollTXT", "NBDicteInRollTXT \"5\"");
            app.WaitToSee("1", "NameTXT \"Alice\"");
            app.WaitToSee("2", "NameTXT \"Bob\"");
            app.Type("show LobbyUI");
            // After launch, LobbyUI must no longer be active in either process.
            app.WaitFor("no active object named LobbyUI");
        }
    }

    [Fact]
    public void Job13_GameMode()
    {
        using InProcessApp app = new InProcessApp();
        // The short wait lets the new lobby's UI appear before the Mode button is clicked.
        app.Run("type name Alice", "click createLobbyButton", "wait 0.2", "click ModeButton");
        TMP_Text label = GameObject.Find("ModeButton").GetComponentInChildren<TMP_Text>();
        Assert.Equal("Custom rules", label.text);

        app.Run("click ModeButton", "click ModeButton", "click ModeButton");
        // Counting from creation, the first click shows "Custom rules", the fourth "Random" and
        // the fifth "Classic".
        Assert.Equal("Random", label.text);
        app.Run("click ModeButton");
        Assert.Equal("Classic", label.text);
    }
}

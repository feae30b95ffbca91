// Two players in app processes of their own: Alice hosts, Bob joins, and the steps of a round that several tests share.
using System.Text.RegularExpressions;
using Xunit;

internal static class TwoPlayers
{
    /// <summary>Alice hosts, Bob joins, Alice clicks the Mode button <paramref name="modeClicks"/> times and launches, both roll and play.</summary>
    public static (AppProcess alice, AppProcess bob) Playing(string dir, int modeClicks = 0)
    {
        AppProcess alice = AppProcess.Host(dir, "Alice");
        AppProcess bob = AppProcess.Guest(dir, "Bob");
        for (int i = 0; i < modeClicks; i++)
        {
            alice.Type("click ModeButton");
        }
        alice.Type("click LaunchButton");
        foreach (AppProcess app in new[] { alice, bob })
        {
            app.WaitToSee("RollDice", "RollDice button\n");
            app.Type("click RollDice");
            app.WaitToSee("Play", "Play button\n");
            app.Type("click Play");
        }
        return (alice, bob);
    }

    /// <summary>The name on the turn, once the turn is set.</summary>
    public static string Turn(AppProcess app)
    {
        return Regex.Match(app.WaitToSee("TurnTXT", "TurnTXT \"", 20, s => !s.Contains("----")), "TurnTXT \"(.*)\"").Groups[1].Value;
    }

    /// <summary>The app of the player whose turn it is.</summary>
    public static AppProcess First(AppProcess alice, AppProcess bob)
    {
        return Turn(alice) == "Alice" ? alice : bob;
    }

    /// <summary>The first player bets one two, the other calls Liar; both show the same total. The loser's seat name.</summary>
    public static string Liar(AppProcess alice, AppProcess bob)
    {
        AppProcess first = First(alice, bob);
        AppProcess other = first == alice ? bob : alice;
        first.Type("click UpNbDice", "click ButtonOutbid");
        other.WaitToSee("ButtonLiar", "ButtonLiar button\n");
        other.Type("click ButtonLiar");
        int total = Number(alice.WaitToSee("RevelationScene", "RevelationTotalTotalTXT"), "RevelationTotalTotalTXT");
        Assert.Equal(total, Number(bob.WaitToSee("RevelationScene", "RevelationTotalTotalTXT"), "RevelationTotalTotalTXT"));
        return (1 <= total) == (other == alice) ? "1" : "2";
    }

    private static int Number(string shown, string name)
    {
        return int.Parse(Regex.Match(shown, name + " \"(-?\\d+)\"").Groups[1].Value);
    }
}

// Jobs 14 to 20, 26 and 27: a round of the game, with an app process per player, or the host alone in the test's process.
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class RoundTests
{
    /// <summary>
    /// Each test gets its own directory, shared by the two player processes in that test.
    /// </summary>
    private readonly string dir = AppProcess.NewStandInDir();

    private static int Gold(GameManager gm)
    {
        return gm.MyOwner.GetComponent<PlayerNetwork>().Gold.Value;
    }

    [Fact]
    public void Job14_Roll()
    {
        using InProcessApp app = InProcessApp.HostAlone();
        GameManager gm = app.GM;
        // Key M takes one die away. As Job27 also shows, only four faces are rolled, and the fifth
        // slot shows SpecialDice[0].
        app.Run("key M", "click RollDice");

        string faces = gm.dice.ToString();
        for (int i = 0; i < 4; i++)
        {
            Assert.InRange(faces[i], '1', '6');
            // The face char minus '1' maps '1'..'6' to sprite index 0..5.
            Assert.Equal(gm.DicesSprites[faces[i] - '1'], gm.DiceiRollMenu[i].sprite);
        }
        Assert.Equal(gm.SpecialDice[0], gm.DiceiRollMenu[4].sprite);
        // Each scoreboard entry pays its prize when lit. For example, with entry 2 lit and g gold
        // before Play, the expected gold is g + 6.
        int[] prizes = { 2, 4, 6, 4, 6, 10 };
        int expected = Gold(gm);
        for (int k = 0; k < 6; k++)
        {
            expected += gm.scorebaord[k].activeSelf ? prizes[k] : 0;
        }

        app.Run("click Play");
        Assert.Equal(expected, Gold(gm));
        Assert.True(gm.HaggleScene.activeInHierarchy);
    }

    [Fact]
    public void Job15_Bet()
    {
        (AppProcess alice, AppProcess bob) = TwoPlayers.Playing(dir);
        using (alice)
        using (bob)
        {
            AppProcess first = TwoPlayers.First(alice, bob);
            first.Type("click UpNbDice", "click UpNbDice", "click UpDice");
            // Two count raises and one die raise must show a bet of 2 with the DicesSprites[2]
            // face. From this the count and the die start from 0 and 2.
            first.WaitToSee("OutbidBox", "NbDiceVoteTXT \"2\"\n  DiceVote sprite=DicesSprites[2]");
            first.Type("click ButtonOutbid");
            foreach (AppProcess app in new[] { alice, bob })
            {
                app.WaitToSee("HaggleScene", "NbDiceStatTXT \"2\"\n  DiceStat sprite=DicesSprites[2]");
                // After the bet, the turn passes to the other player in both processes.
                app.WaitToSee("TurnTXT", first == alice ? "\"Bob\"" : "\"Alice\"");
            }
        }
    }

    [Fact]
    public void Job16_Liar()
    {
        (AppProcess alice, AppProcess bob) = TwoPlayers.Playing(dir);
        using (alice)
        using (bob)
        {
            string loser = TwoPlayers.Liar(alice, bob);
            // The loser's seat drops to 4 dice in both views. The other seat keeps 5.
            alice.WaitToSee(loser, "NumberOfDiceTXT \"4\"");
            bob.WaitToSee(loser, "NumberOfDiceTXT \"4\"");
            bob.WaitToSee(loser == "1" ? "2" : "1", "NumberOfDiceTXT \"5\"");
        }
    }

    [Fact]
    public void Job17_Exactly()
    {
        using InProcessApp app = InProcessApp.HostAlone();
        GameManager gm = app.GM;
        PlayerNetwork me = gm.MyOwner.GetComponent<PlayerNetwork>();
        app.Run("key M", "click RollDice", "click Play");
        // Only the four rolled faces count. The bet face is '2' when any 1 or 2 is present,
        // otherwise the first face. The count includes ones: for "1345", face '2' gives Split →
        // ["", "345"] → 1, and for "4556", face '4' gives 1.
        string faces = gm.dice.ToString()[..4];
        char face = faces.Contains('1') || faces.Contains('2') ? '2' : faces[0];
        int count = faces.Split('1', face).Length - 1;
        int gold = Gold(gm);
        // The die starts at 2, so UpDice is clicked face - '2' times. For example, face '5' needs
        // three clicks.
        for (int i = '2'; i < face; i++)
        {
            app.Run("click UpDice");
        }
        for (int i = 0; i < count; i++)
        {
            app.Run("click UpNbDice");
        }

        app.Run("click ButtonOutbid", "click ButtonExactly", "wait 2.5");

        Assert.True(gm.RevelationScene.activeInHierarchy);
        // The right Exactly call leaves 5 dice and pays 6 gold.
        Assert.Equal(5, me.NumberOfDice.Value);
        Assert.Equal(gold + 6, Gold(gm));
    }

    [Fact]
    public void Job18_NextRound()
    {
        (AppProcess alice, AppProcess bob) = TwoPlayers.Playing(dir);
        using (alice)
        using (bob)
        {
            string loser = TwoPlayers.Liar(alice, bob);
            foreach (AppProcess app in new[] { alice, bob })
            {
                app.Type("click OK");
                app.WaitToSee("RollDice", "RollDice button\n");
                app.Type("click RollDice", "wait 0.2", "click Play");
            }
            // Seat "1" is Alice. After the OK and a new roll, the turn must go to the player who
            // lost the last round.
            Assert.Equal(loser == "1" ? "Alice" : "Bob", TwoPlayers.Turn(alice));
            Assert.Equal(loser == "1" ? "Alice" : "Bob", TwoPlayers.Turn(bob));
        }
    }

    [Fact]
    public void Job19_EndOfGame()
    {
        (AppProcess alice, AppProcess bob) = TwoPlayers.Playing(dir);
        using (alice)
        using (bob)
        {
            // Four M keys bring Bob to his last die. The short waits let each one apply before the
            // next.
            bob.Type("key M", "wait 0.1", "key M", "wait 0.1", "key M", "wait 0.1", "key M");
            bob.WaitToSee("2", "NumberOfDiceTXT \"1\"");
            if (TwoPlayers.Turn(alice) == "Alice")
            {
                // If Alice holds the turn, she bets once, so Bob makes the high bet.
                alice.Type("click UpNbDice", "click ButtonOutbid");
            }
            bob.WaitToSee("TurnTXT", "\"Bob\"");
            // Bob raises the count eleven times, and Alice calls Liar. Bob then loses his last
            // die, and seat 1 shows the winner's CurrentActivity[6].
            for (int i = 0; i < 11; i++)
            {
                bob.Type("click UpNbDice");
            }
            bob.Type("click ButtonOutbid");
            alice.WaitToSee("ButtonLiar", "ButtonLiar button\n");
            alice.Type("click ButtonLiar");
            foreach (AppProcess app in new[] { alice, bob })
            {
                app.WaitToSee("1", "CurrentActivity[6]");
                app.WaitToSee("LobbyUI", "roomMenu");
                // Both processes must return to the room menu, with InGame gone.
                app.WaitToSee("InGame", "no active object named InGame");
            }
        }
    }

    [Fact]
    public void Job20_Seats()
    {
        (AppProcess alice, AppProcess bob) = TwoPlayers.Playing(dir);
        using (alice)
        using (bob)
        {
            foreach (AppProcess app in new[] { alice, bob })
            {
                // (.|\n)* lets each pattern span the lines of the seat's dump. Seat 1 is at x
                // -1.35 with Alice and J1, and seat 2 is at x 1.35 with Bob and J2.
                Assert.Matches("1 position=\\(-1.35, 2, 0\\)(.|\n)*NameTXT \"Alice\"(.|\n)*NumberOfDiceTXT \"5\"(.|\n)*DebuggerJoueur \"J1\"", app.WaitToSee("1", "position=(-1.35, 2, 0)"));
                Assert.Matches("2 position=\\(1.35, 2, 0\\)(.|\n)*NameTXT \"Bob\"(.|\n)*DebuggerJoueur \"J2\"", app.WaitToSee("2", "position=(1.35, 2, 0)"));
            }
            string logo = Regex.Match(alice.Show("2"), "SpriteRend sprite=\\S+").Value;
            bob.Type("key Space");
            // After Bob presses Space, Alice's view of seat 2 must change away from the sprite
            // recorded before.
            alice.WaitToSee("2", "SpriteRend sprite=", 20, shown => !shown.Contains(logo));

            string first = TwoPlayers.Turn(alice) == "Alice" ? "1" : "2";
            // The player on turn shows CurrentActivity[2], and the other shows [3].
            alice.WaitToSee(first, "CurrentActivity[2]");
            alice.WaitToSee(first == "1" ? "2" : "1", "CurrentActivity[3]");
            (first == "1" ? alice : bob).Type("click UpNbDice", "click UpNbDice", "click UpNbDice", "click ButtonOutbid");
            // Three count raises give a bet of 3, which Bob must see on the bettor's seat.
            bob.WaitToSee(first, "voteNote\n      text \"3\"");

            string loser = TwoPlayers.Liar(alice, bob);
            alice.WaitToSee(loser, "LoseDice");
            // After the Liar call, the dice of the seat that did not lose are shown, not hidden.
            Assert.DoesNotContain("hidden", alice.WaitToSee(loser == "1" ? "2" : "1", "ImageDice[4] sprite="));
        }
    }

    [Fact]
    public void Job26_SlidingPanels()
    {
        (AppProcess alice, AppProcess bob) = TwoPlayers.Playing(dir);
        using (alice)
        using (bob)
        {
            AppProcess first = TwoPlayers.First(alice, bob);
            AppProcess other = first == alice ? bob : alice;
            // The outbid box sits at y -100 for the player on turn and at -400 for the other. The
            // two swap once the bet is made.
            first.WaitToSee("OutbidBox", "OutbidBox at=(0, -100)");
            other.WaitToSee("OutbidBox", "OutbidBox at=(0, -400)");
            first.Type("click UpNbDice", "click ButtonOutbid");
            first.WaitToSee("OutbidBox", "OutbidBox at=(0, -400)");
            other.WaitToSee("OutbidBox", "OutbidBox at=(0, -100)");

            // Each click on DiceBox slides it between x -400 and -100.
            first.WaitToSee("DiceBox", "DiceBox button at=(-400, -200)");
            first.Type("click DiceBox");
            first.WaitToSee("DiceBox", "DiceBox button at=(-100, -200)");
            first.Type("click DiceBox");
            first.WaitToSee("DiceBox", "DiceBox button at=(-400, -200)");
        }
    }

    [Fact]
    public void Job27_DebugKeys()
    {
        using InProcessApp app = InProcessApp.HostAlone();
        GameManager gm = app.GM;
        PlayerNetwork me = gm.MyOwner.GetComponent<PlayerNetwork>();

        // The set dice 11122 light scoreboard entry 2, as in RoundRuleTests. The keys then leave
        // 10 gold and 4 dice.
        gm.dice = 11122;
        app.Run("key P", "key L", "key M");

        Assert.True(gm.scorebaord[2].activeSelf);
        Assert.Equal(10, me.Gold.Value);
        Assert.Equal(4, me.NumberOfDice.Value);
    }
}

// The rules a round rests on, through the game's own code with the host alone in the test's process.
using UnityEngine;
using Xunit;

public class RoundRuleTests : HostAloneTests
{
    /// <summary>
    /// Each row gives the dice as digits, the scoreboard entry that must light (-1 for none) and
    /// the gold paid. For example, 11122 lights entry 2 and pays 6, 33333 lights entry 5 and pays
    /// 10, and 12256 lights nothing and pays 0.
    /// </summary>
    [Theory]
    [InlineData(11122, 2, 6)]
    [InlineData(11123, 0, 2)]
    [InlineData(11112, 1, 4)]
    [InlineData(33333, 5, 10)]
    [InlineData(12346, 3, 4)]
    [InlineData(12345, 4, 6)]
    [InlineData(12256, -1, 0)]
    public void ScoreboardCombinationsAndTheirGold(int dice, int lit, int gold)
    {
        using (app)
        {
            GM.OpenRollDiceMenu();
            GM.dice = dice;
            GM.CalculateScoreboard();
            for (int k = 0; k < 6; k++)
            {
                // Exactly one entry, or none, may be active. Every other entry is checked to be
                // off.
                Assert.Equal(k == lit, GM.scorebaord[k].activeSelf);
            }
            // earnMoney must be set, or okRollDice pays nothing.
            GM.earnMoney = true;
            GM.okRollDice();
            Assert.Equal(gold, Me.Gold.Value);
        }
    }

    /// <summary>
    /// Each row gives the round rule, the face revealed and the total shown, always with the same
    /// dice and bucket. For example, face 3 gives 3 under rule 0, 6 under rule 2 and 18 under rule
    /// 14.
    /// </summary>
    [Theory]
    [InlineData(0, 3, 3)]
    [InlineData(0, 1, 1)]
    [InlineData(1, 3, 2)]
    [InlineData(2, 3, 6)]
    [InlineData(10, 2, 1)]
    [InlineData(10, 3, 4)]
    [InlineData(14, 3, 18)]
    [InlineData(4, 3, 8)]
    public void RevelationTotalByRoundRule(int rule, int face, int total)
    {
        using (app)
        {
            Host.DiceJ1.Value = 13356;
            Host.NBDiceJ1.Value = 5;
            Host.Bucket.Value = 33333;
            GM.ruleRoundValue = rule;

            GM.OpenResultMenu(11, 11, 0, face, 0);

            Assert.Equal(total.ToString(), GM.RevelationTotalTotalTXT.text);
        }
    }

    /// <summary>
    /// Each row gives the round rule, the current bet's die and count, the starting die and count,
    /// the button method and the expected die and count. For example, under rule 0 with a bet of 2
    /// and 1, UpDice from 1 and 2 gives 2 and 5.
    /// </summary>
    [Theory]
    [InlineData(0, 3, 4, 6, 4, "UpDice", 6, 4)]
    [InlineData(0, 2, 3, 2, 3, "DownDice", 1, 2)]
    [InlineData(0, 1, 2, 1, 2, "UpDice", 2, 5)]
    [InlineData(3, 2, 1, 7, 1, "UpDice", 8, 1)]
    [InlineData(9, 2, 1, 3, 1, "UpDice", 3, 1)]
    [InlineData(1, 3, 2, 3, 2, "UpDice", 3, 2)]
    [InlineData(11, 3, 2, 3, 2, "UpNbDice", 3, 4)]
    [InlineData(0, 3, 4, 3, 4, "DownNbDice", 3, 4)]
    public void BetLimitsByRoundRule(int rule, int betDie, int betNb, int die, int nb, string button, int expectedDie, int expectedNb)
    {
        using (app)
        {
            GM.ruleRoundValue = rule;
            Host.CurrentBetDice.Value = betDie;
            Host.CurrentBetNumber.Value = betNb;
            GM.diceValue = die;
            GM.nbdice = nb;

            // The button is called by name through reflection. A name that is not a public
            // GameManager method makes GetMethod return null, and Invoke then throws.
            typeof(GameManager).GetMethod(button).Invoke(GM, null);

            Assert.Equal(expectedDie, GM.diceValue);
            Assert.Equal(expectedNb, GM.nbdice);
        }
    }

    [Fact]
    public void TurnPassesOverPlayersWithNoDice()
    {
        using (app)
        {
            Host.PlayersGameObejct = new[] { Seat("1", 0), Seat("2", 2), Seat("3", 0), Seat("4", 1) };
            Host.CurrentTurn.Value = 12;

            // From turn 12, the next turn is 14, and then it wraps back to 12. The seats given 0
            // are passed over each time.
            Host.NewOutbidServerRPC(1, 2, 12);
            Assert.Equal(14, Host.CurrentTurn.Value);

            Host.NewOutbidServerRPC(2, 2, 14);
            Assert.Equal(12, Host.CurrentTurn.Value);
        }
    }

    [Fact]
    public void GoldNeverBelowZero()
    {
        using (app)
        {
            Me.Gold.Value = 1;
            // Starting with 1 gold, a loss takes the gold to 0 and no lower. Each of the two
            // results also takes one die away, 5 to 4 to 3.
            GM.OpenResultMenu(12, 11, 99, 3, 0);
            Assert.Equal(0, Me.Gold.Value);
            Assert.Equal(4, Me.NumberOfDice.Value);

            Me.Gold.Value = 1;
            GM.OpenResultMenu(11, 11, 99, 3, 1);
            Assert.Equal(0, Me.Gold.Value);
            Assert.Equal(3, Me.NumberOfDice.Value);
        }
    }

    [Fact]
    public void GameEndsWhenOnePirateKeepsDice()
    {
        using (app)
        {
            Host.PlayersGameObejct = new[] { GM.MyOwner, Seat("2", 0) };

            // With two seats and dice still left, the next round is set to rule 1, and the game's
            // first child stays active.
            Host.NextRoundByServerRPC(12, 1);
            Assert.Equal(1, Host.RuleRound.Value);
            Assert.True(GM.transform.GetChild(0).gameObject.activeSelf);

            Host.NextRoundByServerRPC(12, 0);
            // The short wait lets the end of the game take effect before the win, the winner's
            // CurrentActivity[6] and the return to Menu are checked.
            app.Run("wait 0.1");
            Assert.Equal(1, Me.Wins.Value);
            Assert.True(Me.CurrentActivity[6].activeSelf);
            Assert.False(GM.transform.GetChild(0).gameObject.activeSelf);
            Assert.True(GameObject.Find("Menu").activeSelf);
        }
    }

    [Fact]
    public void DiceBoxIsLockedUnderTheBlindRule()
    {
        using (app)
        {
            app.Run("click RollDice", "click Play");
            // Rule 13 is set after play has started. Clicking DiceBox then leaves the box at -400
            // and shows the lock, while in Job26 the same click slides it to -100.
            GM.ruleRoundValue = 13;

            app.Run("click DiceBox", "wait 0.6");

            Assert.Equal(-400f, GameObject.Find("DiceBox").transform.localPosition.x);
            Assert.True(GameObject.Find("lockGO").activeSelf);
        }
    }
}

// The rules the modes rest on: round rules, puzzle effects, buying and selling, cards; the host alone in the test's process.
using System.Linq;
using UnityEngine;
using Xunit;

public class ModeRuleTests : HostAloneTests
{
    [Fact]
    public void RoundRulesOnTheRoll()
    {
        using (app)
        {
            GM.ruleRoundValue = 3;
            string faces = "";
            // Forty rolls under rule 3 must all show faces 1 to 8, and at least one roll must show
            // a 7 or 8, or the second Matches fails.
            for (int i = 0; i < 40; i++)
            {
                GM.RollTheDice();
                faces += GM.dice;
            }
            Assert.Matches("^[1-8]+$", faces);
            Assert.Matches("[78]", faces);

            GM.ruleRoundValue = 9;
            GM.RollTheDice();
            // Under rule 9, one roll must give exactly five digits, each 1 to 3.
            Assert.Matches("^[1-3]{5}$", GM.dice.ToString());

            GM.ruleRoundValue = 13;
            GM.OpenRollDiceMenu();
            Assert.True(GM.CachDe.activeSelf);
        }
    }

    [Fact]
    public void RoundRulesOnTheCount()
    {
        using (app)
        {
            Host.RuleRound.Value = 2;
            GM.OpenHaggleMenu();
            // Under rules 2 and 4 alike, the haggle menu's total is expected to read "10 Dices".
            Assert.Equal("10 Dices", GM.DiceTotalTXT.text);
            Host.RuleRound.Value = 4;
            GM.OpenHaggleMenu();
            Assert.Equal("10 Dices", GM.DiceTotalTXT.text);

            GM.ruleRoundValue = 5;
            // Under rule 5, these arguments are expected to leave the player with 4 dice. The next
            // call, under rule 12 with a different set of arguments, is expected to leave 2.
            GM.OpenResultMenu(11, 11, 0, 3, 0);
            Assert.Equal(4, Me.NumberOfDice.Value);

            GM.ruleRoundValue = 12;
            GM.OpenResultMenu(12, 11, 99, 3, 0);
            Assert.Equal(2, Me.NumberOfDice.Value);
        }
    }

    [Fact]
    public void RoundRulesOnOutbids()
    {
        using (app)
        {
            // The standing bet is 3 dice of value 3 on turn 11, and the player's own bet is 5 dice
            // of value 3, with 5 gold to start.
            Host.CurrentTurn.Value = 11;
            Host.CurrentBetDice.Value = 3;
            Host.CurrentBetNumber.Value = 3;
            GM.diceValue = 3;
            GM.nbdice = 5;
            Me.Gold.Value = 5;

            GM.ruleRoundValue = 6;
            GM.Outbid();
            // Under rule 6 an outbid is expected to add 2 gold (5 to 7), and under rule 7 to take
            // 2 away (7 back to 5).
            Assert.Equal(7, Me.Gold.Value);
            GM.ruleRoundValue = 7;
            GM.Outbid();
            Assert.Equal(5, Me.Gold.Value);

            // The bet number is set to 3 again before MyTurn, so the rule 8 check starts from the
            // same standing bet.
            Host.CurrentBetNumber.Value = 3;
            GM.ruleRoundValue = 8;
            GM.MyTurn();
            // Under rule 8, a bet of 5 dice over a standing 3 leaves Outbid disabled, while
            // raising it to 6 enables the button.
            Assert.False(GM.ButtonOutbid.GetComponent<UnityEngine.UI.Button>().interactable);
            GM.nbdice = 6;
            GM.MyTurn();
            Assert.True(GM.ButtonOutbid.GetComponent<UnityEngine.UI.Button>().interactable);
        }
    }

    /// <summary>
    /// Each row gives the effect number, the starting dice as digits, the player's dice count and a
    /// pattern. In the pattern "?" is any face 1 to 6 and the rest is a regular expression. For
    /// example, effect 16 on 12345 gives 21436 with five dice but 21430 with four.
    /// </summary>
    [Theory]
    [InlineData(1, 12345, 5, "?????")]
    [InlineData(2, 12345, 5, "22446")]
    [InlineData(3, 12345, 5, "11335")]
    [InlineData(4, 13456, 5, "1??56")]
    [InlineData(5, 12345, 5, "([1-6])\\1{4}")]
    [InlineData(6, 21536, 5, "26536")]
    [InlineData(7, 21536, 5, "21531")]
    [InlineData(8, 12356, 5, "23466")]
    [InlineData(9, 12356, 5, "11245")]
    [InlineData(10, 13456, 5, "15656")]
    [InlineData(11, 16321, 5, "34323")]
    [InlineData(12, 66666, 5, "?????")]
    [InlineData(13, 12456, 5, "??456")]
    [InlineData(14, 12456, 5, "12???")]
    [InlineData(15, 13456, 5, "?34??")]
    [InlineData(16, 12345, 5, "21436")]
    [InlineData(16, 12345, 4, "21430")]
    [InlineData(17, 12356, 5, "34566")]
    [InlineData(18, 12356, 5, "11134")]
    [InlineData(19, 12356, 5, "65421")]
    [InlineData(20, 12345, 5, "[12]{5}|[23]{5}|[34]{5}|[45]{5}|[56]{5}")]
    [InlineData(21, 12356, 5, "24656")]
    [InlineData(22, 12456, 5, "12233")]
    [InlineData(23, 11111, 5, "23456")]
    [InlineData(24, 66666, 5, "54321")]
    [InlineData(25, 66666, 5, "66666")]
    [InlineData(25, 11111, 5, "?????")]
    [InlineData(26, 22461, 5, "44663")]
    [InlineData(26, 13524, 5, "12413")]
    [InlineData(27, 61626, 5, "6?6?6")]
    [InlineData(28, 16121, 5, "1?1?1")]
    [InlineData(29, 66666, 5, "11235")]
    [InlineData(30, 66666, 5, "12345")]
    public void PuzzleEffectOnKnownDice(int effect, int dice, int count, string expected)
    {
        using (app)
        {
            Me.NumberOfDice.Value = count;
            GM.dice = dice;
            GM.Puzzle[0] = effect;
            GM.SearchForPuzzle();
            // The shown puzzle name must be the NameEffectPuzzle entry at effect - 1, so effect
            // numbers start at 1.
            Assert.Equal(GM.NameEffectPuzzle[effect - 1], GM.NameOfPuzzle.text);

            GM.ApplyPuzzleEffect();

            // The pattern is grouped and anchored so that an alternation such as effect 20's must
            // match the whole dice value, not only a part.
            Assert.Matches("^(?:" + expected.Replace("?", "[1-6]") + ")$", GM.dice.ToString());
            // Effect 12 must also leave digits that sum to less than 10. For example, 11111 sums
            // to 5 and passes, while 66666 sums to 30 and fails.
            Assert.True(effect != 12 || GM.dice.ToString().Sum(c => c - '0') < 10);
        }
    }

    [Fact]
    public void BuyingNeedsGoldAndAFreeSlot()
    {
        using (app)
        {
            app.Run("click RollDice", "click Play");
            GM.CardInHand[0] = 1;
            GM.CardInHand[1] = 2;
            GM.CA.genere();
            GM.Puzzle[0] = 3;
            GM.Puzzle[1] = 4;
            GM.Puzzle[2] = 5;
            GM.OpenShopMenu();
            Me.Gold.Value = 20;
            // With all three puzzle slots and both hand slots filled, buying by dragging must
            // change nothing, and the 20 gold stays untouched.
            app.Run("drag dads[0] -250 400", "drag dadcs[0] 150 0");
            Assert.Equal(new[] { 3, 4, 5 }, GM.Puzzle);
            Assert.Equal(new[] { 1, 2 }, GM.CardInHand);
            Assert.Equal(20, Me.Gold.Value);

            // This time a puzzle slot and a hand slot are zeroed to free them, but 6 gold is
            // expected to be too little. Both slots must stay 0 and the gold at 6.
            GM.OpenRollDiceMenu();
            GM.CardInHand[1] = 0;
            GM.CA.genere();
            GM.Puzzle[2] = 0;
            GM.OpenShopMenu();
            Me.Gold.Value = 6;
            app.Run("drag dads[0] -250 400", "drag dadcs[0] 150 0");
            Assert.Equal(0, GM.Puzzle[2]);
            Assert.Equal(0, GM.CardInHand[1]);
            Assert.Equal(6, Me.Gold.Value);
        }
    }

    [Fact]
    public void AnEmptyPieceCannotBeSold()
    {
        using (app)
        {
            GM.OpenShopMenu();
            // No puzzle piece was set, so dragging slot 0 to sell must earn nothing, and the gold
            // stays 0.
            app.Run("drag DAD[0] 250 0");
            Assert.Equal(0, Me.Gold.Value);
        }
    }

    [Fact]
    public void EachCardsEffect()
    {
        using (app)
        {
            app.Run("click RollDice", "click Play", "wait 0.2");
            // Card 2, once its button is clicked, is expected to show the player's dice and reset
            // cardUse to 0.
            GM.UseCard(2);
            app.Run("click Button");
            Assert.True(Me.CI.DiceGameObject.activeSelf);
            Assert.Equal(0, GM.cardUse);

            // A second seat with 3 dice lets the turn pass. Card 3 moves turn 11 to 12, and card 4
            // with LastPirate set to 11 brings the turn back to 11.
            Host.PlayersGameObejct = new[] { GM.MyOwner, Seat("2", 3) };
            Host.CurrentTurn.Value = 11;
            GM.UseCard(3);
            Assert.Equal(12, Host.CurrentTurn.Value);

            GM.LastPirate = 11;
            GM.UseCard(4);
            Assert.Equal(11, Host.CurrentTurn.Value);
        }
    }
}

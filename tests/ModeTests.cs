// Jobs 21 to 25: the rule vote, a round rule, puzzle pieces, the shop and the cards.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using Xunit;

public class ModeTests
{
    [Fact]
    public void Job21_RuleVote()
    {
        (AppProcess alice, AppProcess bob) = TwoPlayers.Playing(AppProcess.NewStandInDir(), 1);
        using (alice)
        using (bob)
        {
            AppProcess[] both = { alice, bob };
            TwoPlayers.Liar(alice, bob);
            foreach (AppProcess app in both)
            {
                app.WaitToSee("OK", "OK button");
                app.Type("click OK");
            }

            // Group 1 captures the index in RuleObject[n]. Group 2 captures the text on the line
            // after that button.
            const string Offer = "RuleObject\\[(\\d+)\\] button.*\n *Text \"(.*)\"";
            MatchCollection offered = Regex.Matches(alice.WaitToSee("RuleCanvas", "RuleObject"), Offer);
            Assert.Equal(3, offered.Count);
            // Both processes must offer the same three rule texts in the same order. Otherwise the
            // shared vote would not mean the same rule on each side.
            Assert.Equal(offered.Select(m => m.Groups[2].Value), Regex.Matches(bob.WaitToSee("RuleCanvas", "RuleObject"), Offer).Select(m => m.Groups[2].Value));
            // Both players vote for the same offer whose index is not 0. That rule is then the
            // single most voted one, so no tie draw takes place.
            Match vote = offered.First(m => m.Groups[1].Value != "0");
            foreach (AppProcess app in both)
            {
                app.Type("click RuleObject[" + vote.Groups[1].Value + "]");
            }
            foreach (AppProcess app in both)
            {
                // The winning rule's text must reach RuleInRollTXT in both processes.
                app.WaitToSee("RuleInRollTXT", "RuleInRollTXT \"" + vote.Groups[2].Value + "\"");
            }
        }
    }

    [Fact]
    public void Job22_RoundRules()
    {
        using InProcessApp app = InProcessApp.HostAlone();
        HostGameManager host = app.GM.HostPlayer.GetComponent<HostGameManager>();
        // Setting RuleRound on the host skips the vote. Launching straight through the server RPC
        // then plays a round under rule 9.
        host.RuleRound.Value = 9;

        host.LaunchYourDiceServerRPC();
        app.Run("wait 2.5", "click RollDice");

        Assert.StartsWith("3-sided dice", app.GM.RuleInRollTXT.text);
        // dice holds the faces as the decimal digits of one int. Under this rule, all five digits
        // must be 1 to 3, for example 31221.
        Assert.Matches("^[1-3]{5}$", app.GM.dice.ToString());
    }

    [Fact]
    public void Job23_PuzzlePieces()
    {
        using InProcessApp app = InProcessApp.HostAlone(2);
        GameManager gm = app.GM;
        // Piece 8 is put in the first puzzle slot, so DAD[0] carries it. Its name shows as "+1".
        gm.Puzzle[0] = 8;
        gm.OpenRollDiceMenu();

        app.Run("click DAD[0]");
        Assert.True(gm.gpp.DAD[0].Effect.activeInHierarchy);
        Assert.Equal("+1", gm.gpp.DAD[0].Name.text);
        app.Run("wait 0.2", "click gpp");
        Assert.False(gm.gpp.DAD[0].Effect.activeSelf);
        // Dragging 100 to the right moves the piece into slot index 2. Both its PuzzleNB and the
        // Puzzle array, now {0, 0, 8}, must agree.
        app.Run("drag DAD[0] 100 0", "wait 0.5", "click RollDice");
        Assert.Equal(2, gm.gpp.DAD[0].PuzzleNB);
        Assert.Equal(new[] { 0, 0, 8 }, gm.Puzzle);
        Assert.Equal("+1", gm.NameOfPuzzle.text);
        string before = gm.dice.ToString();

        app.Run("click Apply");

        // Apply raises each face below 6 by one and leaves 6 as it is. For example, 12366 becomes
        // 23466.
        Assert.Equal(string.Concat(before.Select(c => c < '6' ? (char)(c + 1) : c)), gm.dice.ToString());
        Assert.False(gm.BoxEffect.activeSelf);
    }

    [Fact]
    public void Job24_Shop()
    {
        using InProcessApp app = InProcessApp.HostAlone(3);
        GameManager gm = app.GM;
        PlayerNetwork me = gm.MyOwner.GetComponent<PlayerNetwork>();
        // EndRound must open the shop scene before any offer can be read.
        app.EndRound();
        Assert.True(gm.ShopScene.activeInHierarchy);
        app.Run("key L", "key L");
        shopPuzzleManager offers = gm.ShopScene.GetComponentInChildren<shopPuzzleManager>();
        int piece = offers.dads[0].PuzzleEffect;
        int card = offers.dadcs[0].PuzzleEffect;
        int gold = me.Gold.Value;

        app.Run("drag dads[0] -250 400");
        Assert.Equal(piece, gm.Puzzle[0]);
        app.Run("drag dadcs[0] 150 0");
        Assert.Equal(card, gm.CardInHand[0]);
        // Buying the first piece and the first card together costs 17 gold.
        Assert.Equal(gold - 17, me.Gold.Value);

        // Dragging the bought piece back out empties its slot and returns 1 gold. The total loss
        // drops from 17 to 16.
        app.Run("drag DAD[0] 250 0", "wait 0.2");
        Assert.Equal(0, gm.Puzzle[0]);
        Assert.Equal(gold - 16, me.Gold.Value);

        app.Run("click Done");
        Assert.True(gm.ChooseRuleScene.activeInHierarchy);
    }

    [Fact]
    public void Job25_Cards()
    {
        using InProcessApp app = InProcessApp.HostAlone();
        GameManager gm = app.GM;
        // The card with index 1 is placed in the first hand slot. After the roll, Card1 must show
        // CardsSprite[1].
        gm.CardInHand[0] = 1;
        app.Run("click RollDice", "click Play", "wait 0.2");
        Assert.Equal(gm.CardsSprite[1], gm.CA.Card1.GetComponent<Image>().sprite);
        // Dragging the card 600 down plays it, which sets cardUse to 1.
        app.Run("drag Card1 0 -600", "wait 0.2");
        Assert.Equal(1, gm.cardUse);

        app.Run("click Button");

        CardInteraction seat = gm.MyOwner.GetComponent<PlayerNetwork>().CI;
        Assert.True(seat.DiceGameObject.activeSelf);
        string faces = gm.dice.ToString();
        for (int i = 0; i < 5; i++)
        {
            // The face char minus '1' maps '1'..'6' to sprite index 0..5. For example, face '4'
            // must show Dices[3].
            Assert.Equal(seat.Dices[faces[i] - '1'], seat.ImageDice[i].sprite);
        }
        // Once the card's effect has been shown, cardUse returns to 0.
        Assert.Equal(0, gm.cardUse);
    }
}

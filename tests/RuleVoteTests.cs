// The rule vote's count: the most voted rule wins, a tie is drawn among the tied, a 0 (no vote, or Classic) does not count.
using System.Collections.Generic;
using Xunit;

public class RuleVoteTests
{
    [Fact]
    public void MostVotedRuleWinsAndATieIsDrawnAmongTheTied()
    {
        Assert.Equal(2, HostGameManager.GetMostVoted(new[] { 2, 0, 2, 3, 0, 0 }));

        HashSet<int> drawn = new HashSet<int>();
        for (int i = 0; i < 200; i++)
        {
            drawn.Add(HostGameManager.GetMostVoted(new[] { 1, 3, 0, 0, 0, 0 }));
        }
        Assert.Equal(new HashSet<int> { 1, 3 }, drawn);

        Assert.Equal(0, HostGameManager.GetMostVoted(new[] { 0, 0, 0, 0, 0, 0 }));
    }
}

// The rule vote's count: the most voted rule wins, a tie is drawn among the tied, no vote (0) counts.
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
    }
}

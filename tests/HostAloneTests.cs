// Tests through the game's own code with Alice hosting alone in the test's process, the game launched.
using UnityEngine;

public abstract class HostAloneTests
{
    protected readonly InProcessApp app = InProcessApp.HostAlone();

    protected GameManager GM
    {
        get { return app.GM; }
    }

    protected HostGameManager Host
    {
        get { return GM.HostPlayer.GetComponent<HostGameManager>(); }
    }

    protected PlayerNetwork Me
    {
        get { return GM.MyOwner.GetComponent<PlayerNetwork>(); }
    }

    /// <summary>Another seat, with that many dice, for the rules that look at every player.</summary>
    protected static GameObject Seat(string name, int dice)
    {
        GameObject seat = new GameObject(name, typeof(PlayerNetwork));
        seat.GetComponent<PlayerNetwork>().NumberOfDice.Value = dice;
        return seat;
    }
}

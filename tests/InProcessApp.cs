// The app's scene and commands run in the test's process, in frames of a sixtieth of a second, with a stand-in folder of its own.
using System;
using System.IO;
using Unity.Netcode;

public sealed class InProcessApp : IDisposable
{
    private const float FrameTime = 1f / 60f;
    private readonly Commands commands;

    public InProcessApp()
    {
        Environment.SetEnvironmentVariable("UNITY_STANDIN_DIR", AppProcess.NewStandInDir());
        Commands.StartGame();
        commands = new Commands(Output);
    }

    public StringWriter Output { get; } = new StringWriter();

    /// <summary>Each command in its own frame, after the previous one's wait or hold is over.</summary>
    public void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Settle();
            commands.Frame(FrameTime, line);
        }
        Settle();
    }

    /// <summary>Alice hosts a room alone, clicks the Mode button <paramref name="modeClicks"/> times and launches the game.</summary>
    public static InProcessApp HostAlone(int modeClicks = 0)
    {
        InProcessApp app = new InProcessApp();
        app.Run("type name Alice", "click createLobbyButton", "wait 0.2");
        for (int i = 0; i < modeClicks; i++)
        {
            app.Run("click ModeButton");
        }
        app.Run("click LaunchButton", "wait 0.2");
        return app;
    }

    /// <summary>Alice rolls, plays, bets one two and calls Exactly, then clicks OK on the revelation.</summary>
    public void EndRound()
    {
        Run("click RollDice", "click Play", "click UpNbDice", "click ButtonOutbid", "click ButtonExactly", "wait 2.5", "click OK");
    }

    public GameManager GM
    {
        get { return UnityEngine.GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>(); }
    }

    /// <summary>Ends the network session, if the test started one.</summary>
    public void Dispose()
    {
        NetworkManager.Singleton?.Shutdown();
    }

    private void Settle()
    {
        do
        {
            commands.Frame(FrameTime, null);
        }
        while (!commands.Ready);
    }
}

// The app's scene and commands run in the test's process, in frames of a sixtieth of a second, with a stand-in folder of its own.
using System;
using System.IO;

internal sealed class InProcessApp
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

    private void Settle()
    {
        do
        {
            commands.Frame(FrameTime, null);
        }
        while (!commands.Ready);
    }
}

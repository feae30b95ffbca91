// An app process, as a player runs it: commands typed on its standard input, what it prints read back.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

internal sealed class AppProcess : IDisposable
{
    private readonly Process process;
    private readonly StringBuilder output = new StringBuilder();
    private int mark;

    public AppProcess(string standInDir)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "app.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        start.Environment["UNITY_STANDIN_DIR"] = standInDir;
        process = Process.Start(start);
        process.OutputDataReceived += (_, e) =>
        {
            lock (output)
            {
                output.AppendLine(e.Data);
            }
        };
        process.BeginOutputReadLine();
    }

    /// <summary>A folder of the test's own for the apps' shared files.</summary>
    public static string NewStandInDir()
    {
        return Directory.CreateTempSubdirectory("standin").FullName;
    }

    public string Output
    {
        get
        {
            lock (output)
            {
                return output.ToString();
            }
        }
    }

    /// <summary>Types the commands; later waits look only at what is printed from now on.</summary>
    public void Type(params string[] lines)
    {
        mark = Output.Length;
        foreach (string line in lines)
        {
            process.StandardInput.WriteLine(line);
        }
    }

    /// <summary>Waits until the app has printed the text since the last commands were typed.</summary>
    public void WaitFor(string text, double seconds = 20)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (Output.IndexOf(text, mark, StringComparison.Ordinal) < 0)
        {
            if (clock.Elapsed.TotalSeconds > seconds)
            {
                throw new TimeoutException("No \"" + text + "\" in:\n" + Output[mark..]);
            }
            Thread.Sleep(50);
        }
    }

    /// <summary>What `show NAME` prints now.</summary>
    public string Show(string name)
    {
        Type("show " + name, "show ~end");
        WaitFor("no active object named ~end");
        string shown = Output[mark..];
        return shown[..shown.IndexOf("no active object named ~end", StringComparison.Ordinal)];
    }

    /// <summary>Shows NAME until the shown text holds <paramref name="text"/> (and passes <paramref name="check"/>).</summary>
    public string WaitToSee(string name, string text, double seconds = 20, Func<string, bool> check = null)
    {
        Stopwatch clock = Stopwatch.StartNew();
        string shown;
        while (!(shown = Show(name)).Contains(text, StringComparison.Ordinal) || (check != null && !check(shown)))
        {
            if (clock.Elapsed.TotalSeconds > seconds)
            {
                throw new TimeoutException("No \"" + text + "\" in:\n" + shown);
            }
            Thread.Sleep(200);
        }
        return shown;
    }

    /// <summary>An app whose player has created a room.</summary>
    public static AppProcess Host(string dir, string name)
    {
        AppProcess host = new AppProcess(dir);
        host.Type("type name " + name, "click createLobbyButton");
        host.WaitToSee("roomName", "roomName \"" + name + "'s room\"");
        return host;
    }

    /// <summary>An app whose player has joined the listed room with the row's button.</summary>
    public static AppProcess Guest(string dir, string name)
    {
        AppProcess guest = new AppProcess(dir);
        guest.Type("type name " + name, "click reloadLobbyButton");
        guest.WaitToSee("lobbyTransform", "joinLobbyButton");
        guest.Type("click joinLobbyButton");
        guest.WaitToSee("PlayerCanvas", "playerNumberTXT \"2\"");
        return guest;
    }

    public void Dispose()
    {
        try
        {
            process.StandardInput.WriteLine("quit");
            process.StandardInput.Close();
            if (!process.WaitForExit(5000))
            {
                process.Kill();
            }
        }
        catch (Exception)
        {
            process.Kill();
        }
        process.Dispose();
    }
}

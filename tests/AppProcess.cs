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

    /// <summary>Types `show NAME` until the shown text holds <paramref name="text"/>.</summary>
    public void WaitToSee(string name, string text, double seconds = 20)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (true)
        {
            Type("show " + name, "wait 0.2");
            try
            {
                WaitFor(text, 0.5);
                return;
            }
            catch (TimeoutException) when (clock.Elapsed.TotalSeconds < seconds)
            {
            }
        }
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

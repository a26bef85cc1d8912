using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is a new player run through the example's host, its output read back.
public abstract class PlayerTest : IDisposable
{
    readonly TextWriter mConsole = Console.Out;
    protected readonly StringWriter Out = new StringWriter();
    protected static readonly string Server = Path.Combine(Host.Checkout(), "stubs", "server");

    protected PlayerTest()
    {
        Environment.SetEnvironmentVariable("WWW_SERVER", "file://" + Server);
        Console.SetOut(Out);
        Host.Start();
    }

    public void Dispose() => Console.SetOut(mConsole);

    protected void Run(params string[] lines) { foreach (string line in lines) Host.Run(line); }

    // The AR scene with Vuforia up, and the badge data set loaded.
    protected void StartAR() => Run("key Return", "wait 5.5");
    protected void LoadSet(string set = "badge") => Run("send IdealAR LoadOrActiveAR " + Path.Combine(Host.Checkout(), "stubs", "android", set + ".json"), "wait 1.5");
    protected void Show(string target) { StartAR(); LoadSet(); Run("see " + target, "wait 0.5"); }

    protected static T Get<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    // A copy of the content server without the named files.
    protected static string ServerWithout(params string[] files)
    {
        string copy = Directory.CreateTempSubdirectory("server-").FullName;
        foreach (string file in Directory.GetFiles(Server, "*", SearchOption.AllDirectories))
        {
            string relative = Path.GetRelativePath(Server, file);
            if (Array.IndexOf(files, relative) >= 0) continue;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(copy, relative)));
            File.Copy(file, Path.Combine(copy, relative));
        }
        return copy;
    }
}

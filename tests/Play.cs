// Runs the game for the tests as the start does: the example's scenes on the engine stand-in, frames
// paced in real time, the server stand-in on loopback ports of the tests' own (named through the
// NETWORK_CFG setting) and PlayerPrefs in a file of the tests' own.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Play : IDisposable
{
    public readonly StandIn Server;
    /// <summary>The port of the first game server (game0).</summary>
    public readonly int GamePort;
    public readonly StringWriter Log = new StringWriter();
    readonly string dir = Directory.CreateTempSubdirectory("game-test").FullName;

    public Play(params string[] serverOptions)
    {
        TcpListener[] free = new TcpListener[3];
        for (int i = 0; i < 3; i++)
        {
            free[i] = new TcpListener(IPAddress.Loopback, 0);
            free[i].Start();
        }
        GamePort = Port(free[1]);
        string cfg = Path.Combine(dir, "network.cfg");
        File.WriteAllText(cfg, string.Format("rank=127.0.0.1:{0}\ngame0=127.0.0.1:{1}\ngame1=127.0.0.1:{2}\n",
            Port(free[0]), GamePort, Port(free[2])));
        foreach (TcpListener l in free)
            l.Stop();
        Environment.SetEnvironmentVariable("NETWORK_CFG", cfg);
        Server = new StandIn(serverOptions, TextWriter.Null);
        Host.Reset();
        Host.Out = Log;
        Time.timeScale = 1;
        PlayerPrefs.FilePath = Path.Combine(dir, "prefs.txt");
        Scenes.Register();
    }

    static int Port(TcpListener l)
    {
        return ((IPEndPoint)l.LocalEndpoint).Port;
    }

    public void Dispose()
    {
        Host.Reset();
        Server.Stop();
        Host.Out = Console.Out;
        Directory.Delete(dir, true);
        Assert.DoesNotContain("Exception: ", Log.ToString());
    }

    /// <summary>Loads a scene and runs its first frame.</summary>
    public void Load(int scene)
    {
        SceneManager.LoadScene(scene);
        Commands.Frame();
    }

    /// <summary>A player past the tutorial in the lobby, once the rank server has given a serial.</summary>
    public void Lobby(string name = "Tester")
    {
        SecurityPlayerPrefs.SetInt("Tuto", 3);
        SecurityPlayerPrefs.SetString("ID", name);
        Load(1);
        Assert.True(Until(() => SecurityPlayerPrefs.GetInt("SN", 0) != 0));
    }

    /// <summary>The game scene, once the own player is made.</summary>
    public void Game()
    {
        Load(2);
        Assert.True(Until(() => BattleManager.current.myPlayer != null));
    }

    /// <summary>Runs paced frames until done, for at most the given seconds; tells whether it is done.</summary>
    public bool Until(Func<bool> done, float seconds = 10)
    {
        for (float t = 0; t < seconds && !done(); t += Commands.Step)
            Commands.Frame();
        return done();
    }

    /// <summary>Runs paced frames for the given seconds.</summary>
    public void Wait(float seconds)
    {
        Commands.Wait(seconds);
    }

    /// <summary>Runs unpaced frames: game time passes at once, for spans no server answer is needed in.</summary>
    public void Skip(float seconds)
    {
        for (float t = 0; t < seconds; t += Commands.Step)
            Host.Frame(Commands.Step);
    }

    public void Click(string name, string method, string arg = null)
    {
        Assert.Equal("", Commands.Click(name, method, arg));
    }

    public string Text(string name)
    {
        return Commands.Find(name).GetComponent<Text>().text;
    }

    public bool Shown(string name)
    {
        GameObject go = Commands.Find(name);
        return go != null && go.activeInHierarchy;
    }
}

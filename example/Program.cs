// The start of the game: plays Unity's part for the game's scripts. It builds the scenes, loads scene 0,
// runs frames at 30 a second paced in real time, and between frames runs the commands read from
// standard input, one per frame; the engine prints Debug.Log lines, scene loads and opened addresses.
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        BlockingCollection<string> input = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = System.Console.ReadLine()) != null)
                input.Add(line);
            input.CompleteAdding();
        }) { IsBackground = true }.Start();

        bool echo = System.Console.IsInputRedirected;
        while (!Commands.Quitting && !Host.QuitRequested)
        {
            Commands.Frame();
            string line;
            if (input.TryTake(out line))
            {
                if (echo)
                    Host.Out.WriteLine("> " + line);
                string output = Commands.Run(line);
                if (output.Length > 0)
                    Host.Out.WriteLine(output);
            }
            else if (input.IsCompleted)
                break;
        }
        // As Unity does on quit: the scene's objects are disabled and destroyed, and the prefs saved.
        Host.Reset();
        PlayerPrefs.Save();
    }
}

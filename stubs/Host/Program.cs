// Stand-in for Unity's player: starts the game's server stand-in, keeps PlayerPrefs and the server's
// cloud saves in files between starts, loads the start scene placeholder, runs the frame loop and
// takes typed commands (from a person, a file or a pipe), one a line:
//   click <object name or parent/name> | press x y | move x y | release | wait <seconds> | quit
// Pointer points are screen pixels (1080 x 1920, origin bottom-left). The game's Debug.Log lines
// go to the console.
using System;
using System.Globalization;
using Stubs;
using UnityEngine;

string prefs = "prefs.txt", saves = "saves.json";
for (int i = 0; i + 1 < args.Length; i++)
{
    if (args[i] == "--prefs") prefs = args[i + 1];
    if (args[i] == "--saves") saves = args[i + 1];
}

GameServer.Start(saves);
PlayerPrefs.LoadFile(prefs);
Player.Boot("Start");
// Unity's part ends where the game shows its main panel; a few seconds at most.
Player.RunUntil(() => sm.ui != null && sm.ui.panel<GamePanel>() != null, 10);
Player.Run(1);
Console.WriteLine("[Host] ready: click <name or parent/name> | press x y | move x y | release | wait <seconds> | quit");

string line;
while ((line = Console.ReadLine()) != null)
{
    var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length == 0) continue;
    string arg = parts.Length > 1 ? parts[1].Trim() : "";
    if (parts[0] == "quit") break;
    try
    {
        switch (parts[0])
        {
            case "click":
                if (!Player.Click(arg)) Console.WriteLine("[Host] nothing clicked: no active, interactable button named " + arg);
                break;
            case "press":
                Player.Press(Num(arg, 0), Num(arg, 1));
                break;
            case "move":
                Player.Move(Num(arg, 0), Num(arg, 1));
                break;
            case "release":
                Player.Release();
                break;
            case "wait":
                Player.Run(Num(arg, 0));
                break;
            default:
                Console.WriteLine("[Host] unknown command: " + line.Trim());
                continue;
        }
    }
    catch (FormatException)
    {
        Console.WriteLine("[Host] bad numbers: " + line.Trim());
        continue;
    }
    catch (IndexOutOfRangeException)
    {
        Console.WriteLine("[Host] missing numbers: " + line.Trim());
        continue;
    }
    // A few frames so the game reacts to the command.
    Player.Run(0.1f);
}
PlayerPrefs.SaveFile(prefs);
GameServer.Stop();

static float Num(string arg, int i) =>
    float.Parse(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries)[i], CultureInfo.InvariantCulture);

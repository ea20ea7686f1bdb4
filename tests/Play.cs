using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the start's scenes with the commands a player types.</summary>
public static class Play
{
    public static readonly string dir = Path.Combine(Path.GetTempPath(), "war-memory-tests");
    public const string Red = "RGBA(1.000, 0.000, 0.000, 1.000)";

    /// <summary>
    /// A fresh run with the given saved profile (none: a first run; "keep": the one saved last),
    /// stopped at scene 0.
    /// </summary>
    public static void Boot(string profile = null, int width = 960, int height = 540, SystemLanguage lang = SystemLanguage.English)
    {
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        if (profile == null) File.Delete(DataIO.getPath());
        else if (profile != "keep") File.WriteAllText(DataIO.getPath(), profile.Replace('|', '\n'));
        Application.systemLanguage = lang;
        UnityEngine.Random.seed = 5;
        Console.SetError(TextWriter.Null);
        Scenes.Boot(width, height);
    }

    /// <summary>Scene 1 on the main menu, for a player with a profile of that experience.</summary>
    public static void Menu(int xp = 0, int width = 960, int height = 540)
    {
        Boot(xp + "|1||" + Red + "|0|1|1", width, height);
        Do("wait 3.5");
        Assert.Equal(GUIStates.MainMenu, MainMenu.getGameState());
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public static string Do(params string[] commands)
    {
        TextWriter old = Console.Out;
        StringWriter o = new StringWriter();
        Console.SetOut(o);
        try { foreach (string c in commands) Engine.Do(c); }
        finally { Console.SetOut(old); }
        Assert.Empty(Engine.errors);
        return o.ToString();
    }

    public static string Click(float x, float y) { return Do(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", x, y)); }

    /// <summary>A click at a button's place as `look` shows it after a frame: its text or texture.</summary>
    public static string Press(string what)
    {
        foreach (string line in Do("wait 0.02", "look").Split('\n'))
            if (line.StartsWith("gui button ") && line.TrimEnd().EndsWith(" " + what))
            {
                string[] w = line.Split(' ');
                string[] xy = w[2].Split(','), size = w[3].Split('x');
                return Click(float.Parse(xy[0]) + float.Parse(size[0]) / 2, float.Parse(xy[1]) + float.Parse(size[1]) / 2);
            }
        throw new Exception("no button " + what);
    }

    public static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectsOfType(typeof(T))[0]; }

    public static GameManager game { get { return Find<GameManager>(); } }
    public static Player p1 { get { return game.getPlayer(Players.P1); } }

    public static object Field(object o, string name)
    {
        return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    /// <summary>A click on a table stone where the main camera shows it.</summary>
    public static string ClickStone(int index)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(Find<Table>().getStone(index).transform.position);
        return Click(p.x, Screen.height - p.y);
    }

    /// <summary>The indices of two available stones that match (or do not, when match is false).</summary>
    public static int[] Pair(bool match)
    {
        Table table = Find<Table>();
        for (int i = 0; i < table.getTableSize(); i++)
            for (int j = i + 1; j < table.getTableSize(); j++)
            {
                Stone a = table.getStone(i), b = table.getStone(j);
                if (a && b && a.isAvailable() && b.isAvailable() && (a.getStoneType() == b.getStoneType()) == match)
                    return new[] { i, j };
            }
        return null;
    }

    /// <summary>
    /// Plays as the people at the device would: a click starts each turn, and on a person's turn
    /// a matching pair is clicked; the CPU plays its own turns.
    /// </summary>
    public static void PlayUntil(Func<bool> done)
    {
        for (int step = 0; step < 4000 && !done(); step++)
        {
            if (!GameManager.isPlayerReady()) Click(480, 30);
            else if (MatchingManager.getCurrentPlayer() != Players.CPU && Find<Table>().selectedStones.length == 0 && Pair(true) != null)
            {
                int[] pair = Pair(true);
                ClickStone(pair[0]);
                ClickStone(pair[1]);
            }
            Do("wait 0.5");
        }
        Assert.True(done());
    }
}

using System.IO;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>One test for each job of the game, played through the start's scenes.</summary>
public class JobTests
{
    [Fact]
    public void StartShowsTheLoaderThenTheTutorialOnAFirstRun()
    {
        Boot();
        Assert.Contains("gui texture 0,0 960x540 Guis/loading/poster_0", Do("look"));
        Do("wait 2.9");
        Assert.Empty(Object.FindObjectsOfType(typeof(GameManager)));
        Do("wait 0.2", "wait 1.5");
        Assert.Equal(GUIStates.Tutorial, MainMenu.getGameState());
        Assert.Contains("Guis/tutorial/EN_Tutorial_1", Do("look"));
        Assert.True(File.Exists(DataIO.getPath()));
    }

    [Fact]
    public void SinglePlayerAgainstTheCpu()
    {
        Menu();
        Press("\"Single Player\"");
        Do("wait 1");
        Assert.Contains("Guis/loading/poster_3", Do("look"));
        Do("wait 4");
        Assert.Equal(GUIStates.Battle, MainMenu.getGameState());
        Assert.Contains("\"Tap to start P1 turn\"", Do("look"));
        Click(480, 30);
        Do("wait 0.5");
        Assert.True(GameManager.isPlayerReady());

        int[] miss = Pair(false);
        ClickStone(miss[0]);
        ClickStone(miss[1]);
        Table table = Find<Table>();
        Assert.True(table.getStone(miss[0]).isTurned());
        Do("wait 3");
        Assert.False(table.getStone(miss[0]).isTurned());
        Assert.True(table.getStone(miss[0]).isAvailable());
        Assert.Equal(Players.CPU, MatchingManager.getCurrentPlayer());

        // The CPU plays its turn once a click starts it.
        Do("wait 3");
        Click(480, 30);
        Do("wait 5");
        Assert.Equal(Players.P1, MatchingManager.getCurrentPlayer());

        PlayUntil(() => game.getDPS(Players.P1) > 0);
        PlayUntil(() => Find<BattleManager>().getWarProgress() == 1);
        Assert.Equal(1, Find<BattleManager>().getStepsTaken());
        Do("wait 5");
        Assert.Equal(24, table.getTableSize());
        Assert.NotNull(Pair(true));

        PlayUntil(() => MainMenu.onState((int)GUIStates.GameOver));
        // Two battles won from the first give 22 experience: rank 1's threshold, so rank 2.
        Assert.Equal(2, p1.getRank());
        Assert.True(p1.hasLeveled());
        string screen = Do("look");
        Assert.Contains("Guis/poster_victory", screen);
        Assert.Contains("audio SFX/Music/victory", screen);
        Do("wait 5");
        Assert.Contains("interstitial shown", Click(480, 270));
        Do("wait 1");
        Assert.Equal(GUIStates.MainMenu, MainMenu.getGameState());
    }
}

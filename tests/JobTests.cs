/*
 * Plays each of the game's jobs end to end through the Play helpers. Every test boots fresh scenes
 * with a chosen saved profile, screen size and language, then drives them with typed commands:
 * waits, clicks, keys and touches. It checks the printed `look` screen, static game state,
 * component fields read by reflection, and the saved profile file. The waits, such as 1.2 s after
 * a menu button or 5 s after starting a battle, are the spans the tests need before the next
 * screen takes input.
 */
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
        // At 2.9 s no GameManager exists yet; 1.7 s later a first run lands on the tutorial rather
        // than the main menu.
        Assert.Empty(Object.FindObjectsOfType(typeof(GameManager)));
        Do("wait 0.2", "wait 1.5");
        Assert.Equal(GUIStates.Tutorial, MainMenu.getGameState());
        Assert.Contains("Guis/tutorial/EN_Tutorial_1", Do("look"));
        // The profile file has already been written during the first run, before any menu choice.
        Assert.True(File.Exists(DataIO.getPath()));
    }

    [Fact]
    public void SinglePlayerAgainstTheCpu()
    {
        Menu();
        // Poster 3 shows while the battle loads, and the battle takes input 5 s after the press.
        Press("\"Single Player\"");
        Do("wait 1");
        Assert.Contains("Guis/loading/poster_3", Do("look"));
        Do("wait 4");
        Assert.Equal(GUIStates.Battle, MainMenu.getGameState());
        Assert.Contains("\"Tap to start P1 turn\"", Do("look"));
        // (480, 30) is the top-centre strip that starts a person's turn; half a second later the
        // player must be ready.
        Click(480, 30);
        Do("wait 0.5");
        Assert.True(GameManager.isPlayerReady());

        // A non-matching pair turns both stones, flips them back after 3 s while leaving them
        // available, and passes the turn to the CPU.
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

        // Matching pairs are played until P1 deals damage, then until the first stronghold falls,
        // which must take exactly one step.
        PlayUntil(() => game.getDPS(Players.P1) > 0);
        PlayUntil(() => Find<BattleManager>().getWarProgress() == 1);
        Assert.Equal(1, Find<BattleManager>().getStepsTaken());
        // 5 s after the stronghold falls, the table is rebuilt with all 24 stones and holds at
        // least one matching pair.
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
        // A click in the screen's centre after the victory poster shows an interstitial, and the
        // menu returns a second later.
        Assert.Contains("interstitial shown", Click(480, 270));
        Do("wait 1");
        Assert.Equal(GUIStates.MainMenu, MainMenu.getGameState());
    }

    [Fact]
    public void ProfileIsReadBackOnTheNextRun()
    {
        Menu();
        // Chooses green (591, 422), avatar 2 (734, 483) and the name field (700, 58), then mutes
        // only SFX in Options (364, 288); the added 30 experience reaches rank 2 with 30 − 22 = 8
        // left.
        Click(591, 422);
        Click(734, 483);
        Click(700, 58);
        Do("type Patton");
        Press("\"Options\"");
        Do("wait 1.2");
        Click(364, 288);
        p1.addExperience(30);

        // "keep" reboots on the file saved last, so each value asserted below must already be in
        // that file.
        Boot("keep");
        Do("wait 4");
        Assert.Equal(GUIStates.MainMenu, MainMenu.getGameState());
        Assert.Equal(8, p1.getExperience());
        Assert.Equal(2, p1.getRank());
        Assert.Equal("Patton", p1.getName());
        Assert.Equal(Color.green, p1.getColor());
        Assert.Equal(2, p1.getAvatar());
        Assert.True(OptionsManager.isSFXMuted());
        Assert.False(OptionsManager.isMusicMuted());
    }

    [Fact]
    public void MainMenuChoosesAvatarColourAndWarName()
    {
        // With 10 experience the header shows "10/22" toward rank 1's 22-point threshold, under
        // rank 1's title "Private".
        Menu(10);
        string screen = Do("look");
        Assert.Contains("\"10/22\"", screen);
        Assert.Contains("\"Private\"", screen);
        Click(734, 483);
        Assert.Equal(2, p1.getAvatar());
        Click(591, 422);
        Assert.Equal(Color.green, p1.getColor());
        // Picking green for P1 leaves P2 with another colour.
        Assert.NotEqual(Color.green, game.getPlayer(Players.P2).getColor());

        Click(700, 58);
        Do("type Rommel");
        Assert.Equal("Rommel", p1.getName());
        // Six backspaces on the six letters of "Rommel" still leave "R".
        for (int i = 0; i < 6; i++) Do("key Backspace");
        Assert.Equal("R", p1.getName());

        // 10 + 15 = 25 passes 22, so the promotion dialog opens; Continue clears the levelled flag
        // and the header shows the new rank's title.
        p1.addExperience(15);
        Assert.Contains("\"you've been promoted!\"", Do("wait 0.1", "look"));
        Press("\"Continue\"");
        Assert.False(p1.hasLeveled());
        string after = Do("wait 0.1", "look");
        Assert.Contains("\"Pvt 1st Class\"", after);
        Assert.DoesNotContain("you've been promoted!", after);
    }

    [Fact]
    public void HiddenAvatarCodeUnlocksAvatarFour()
    {
        Menu();
        // Clicks along the avatar row at y 483 in the hidden code's order; after these six the
        // avatar still reads 0.
        foreach (float x in new float[] { 586, 660, 734, 808, 734, 586 }) Click(x, 483);
        Assert.Equal(0, p1.getAvatar());
        // The seventh click, at 660, completes the code and selects avatar 4.
        Click(660, 483);
        Assert.Equal(4, p1.getAvatar());
        // Avatar 4 also sets magenta and shows its own poster.
        Assert.Equal(Color.magenta, p1.getColor());
        Assert.Contains("Guis/badass_soldier_of_doom", Do("wait 0.1", "look"));
    }

    [Fact]
    public void TwoPlayersTakeTurnsWithoutExperience()
    {
        // Multiplayer shows P2's HUD; each miss passes the turn to the other person, and each turn
        // starts with its own tap prompt.
        Menu(10);
        Press("\"Multiplayer\"");
        Do("wait 5");
        Assert.Contains("Guis/HUD_P2", Do("look"));
        Click(480, 30);
        Do("wait 0.5");
        int[] miss = Pair(false);
        ClickStone(miss[0]);
        ClickStone(miss[1]);
        Assert.Equal(Players.P2, MatchingManager.getCurrentPlayer());
        Do("wait 3");
        Assert.Contains("\"Tap to start P2 turn\"", Do("look"));
        Click(480, 30);
        Do("wait 0.5");
        miss = Pair(false);
        ClickStone(miss[0]);
        ClickStone(miss[1]);
        Assert.Equal(Players.P1, MatchingManager.getCurrentPlayer());

        // A two-player war shows both victory and defeat posters and leaves the 10 experience and
        // rank 1 untouched.
        PlayUntil(() => MainMenu.onState((int)GUIStates.GameOver));
        string screen = Do("look");
        Assert.Contains("Guis/poster_victory", screen);
        Assert.Contains("Guis/poster_defeat", screen);
        Assert.Equal(10, p1.getExperience());
        Assert.Equal(1, p1.getRank());
    }

    [Fact]
    public void PauseResumesOpensOptionsAndExitCostsExperience()
    {
        // Escape and the top-bar button at (765, 30) both open Pause over the battle; Options adds
        // its flag to Pause, and Back leaves Pause | Battle.
        Menu(12);
        Press("\"Single Player\"");
        Do("wait 5");
        Do("key Escape");
        Assert.True(MainMenu.onState((int)GUIStates.Pause));
        Press("\"Resume\"");
        Assert.True(MainMenu.onlyOnState((int)GUIStates.Battle));
        Click(765, 30);
        Assert.True(MainMenu.onState((int)GUIStates.Pause));
        Press("\"Options\"");
        Assert.True(MainMenu.onState((int)GUIStates.Options | (int)GUIStates.Pause));
        Press("\"Back\"");
        Assert.Equal(GUIStates.Pause | GUIStates.Battle, MainMenu.getGameState());
        Press("\"Exit\"");
        Do("wait 1.2");
        // From 12 experience the deducted share leaves 12 − 8 = 4.
        Assert.Equal(GUIStates.MainMenu, MainMenu.getGameState());
        // A third of the battle's 25 experience, rounded.
        Assert.Equal(4, p1.getExperience());
    }

    [Fact]
    public void OptionsMuteAndUnmuteSoundAndMusic()
    {
        Menu();
        Press("\"Options\"");
        Do("wait 1.2");
        Assert.Equal(GUIStates.Options, MainMenu.getGameState());
        // (364, 288) mutes SFX and (364, 399) music; each muted toggle draws HUD_risco_OPTIONS
        // over its 200x50 button, and the menu music plays at volume 0.
        Click(364, 288);
        Click(364, 399);
        string screen = Do("look");
        Assert.Contains("gui texture 350,260 200x50 Guis/HUD_risco_OPTIONS", screen);
        Assert.Contains("gui texture 350,370 200x50 Guis/HUD_risco_OPTIONS", screen);
        Assert.Contains("audio SFX/Music/menu loop volume 0", screen);
        // With SFX muted, pressing Back prints no sound.
        Assert.DoesNotContain("sound", Press("\"Back\""));
        Do("wait 1.2");
        Click(546, 422);
        // After this menu click the saved profile ends with two zero lines, matching both mutes.
        Assert.EndsWith("0\n0\n", File.ReadAllText(DataIO.getPath()));

        Press("\"Options\"");
        Do("wait 1.2");
        // Clicking both toggles again unmutes them: the overlays go and the music returns to
        // volume 1.
        Click(364, 288);
        Click(364, 399);
        screen = Do("look");
        Assert.DoesNotContain("HUD_risco_OPTIONS", screen);
        Assert.Contains("audio SFX/Music/menu loop volume 1", screen);
    }

    [Fact]
    public void CreditsTurnPagesByButtonKeyAndSwipe()
    {
        Menu();
        Press("\"Credits\"");
        Do("wait 1.2");
        CreditsGUI credits = Find<CreditsGUI>();
        Press("\"NEXT\"");
        Assert.Equal(0, Field(credits, "current_page"));
        // The right arrow and a downward swipe from y 100 to y 500 each turn one page forward.
        Do("key RightArrow");
        Assert.Equal(1, Field(credits, "current_page"));
        Do("touch Began 480 100", "touch Ended 480 500");
        Assert.Equal(2, Field(credits, "current_page"));
        Press("\"PREV.\"");
        // PREV. and the left arrow together go back two pages, from 2 to 0.
        Do("key LeftArrow");
        Assert.Equal(0, Field(credits, "current_page"));
        Press("\"Back\"");
        Do("wait 1.2");
        Assert.Equal(GUIStates.MainMenu, MainMenu.getGameState());
        Press("\"Credits\"");
        // Escape, like Back, returns to the main menu after the 1.2 s transition.
        Do("wait 1.2", "key Escape", "wait 1.2");
        Assert.Equal(GUIStates.MainMenu, MainMenu.getGameState());
    }

    [Fact]
    public void TutorialTurnsPagesAndScrollsByTouch()
    {
        Menu();
        // (930, 30) in the menu's top-right corner opens the tutorial.
        Click(930, 30);
        Do("wait 1.2");
        Assert.Equal(GUIStates.Tutorial, MainMenu.getGameState());
        TutorialGUI tutorial = Find<TutorialGUI>();
        Press("\"NEXT\"");
        Do("key RightArrow");
        // NEXT and the right arrow each advance _step, reaching 2; PREV. takes it back to 1.
        Assert.Equal(2, Field(tutorial, "_step"));
        Press("\"PREV.\"");
        Assert.Equal(1, Field(tutorial, "_step"));
        // A 100-pixel upward drag, from y 400 to 300, scrolls the page by 50.
        Do("touch Began 480 400", "touch Moved 480 300");
        Assert.Equal(50f, ((Vector2)Field(tutorial, "scroll_position")).y);
        Do("key Escape", "wait 1.2");
        Assert.Equal(GUIStates.MainMenu, MainMenu.getGameState());
        Click(930, 30);
        Do("wait 1.2");
        Press("\"Back\"");
        Do("wait 1.2");
        Assert.Equal(GUIStates.MainMenu, MainMenu.getGameState());
    }

    /// <summary>
    /// Reads the ranks image's y from `look`, whose lines read "gui texture x,y wxh name"; it
    /// returns NaN when the image is absent, which fails any equality check.
    /// </summary>
    static float RanksTop()
    {
        foreach (string line in Do("look").Split('\n'))
            if (line.EndsWith("Guis/ranks/All_Ranks_EN")) return float.Parse(line.Split(' ')[2].Split(',')[1]);
        return float.NaN;
    }

    [Fact]
    public void RanksScrollByTouchWithInertia()
    {
        Menu();
        // (582, 186) opens the ranks page with the image's top at 0.
        Click(582, 186);
        Do("wait 1.2");
        Assert.Equal(0, RanksTop());
        // A 200-pixel upward drag, from y 500 to 300, moves the image up by 100.
        Do("touch Began 480 500", "touch Moved 480 300");
        Assert.Equal(-100, RanksTop());
        // After a 100-pixel drag over 0.2 s and a release, inertia carries the image more than 50
        // further within a second; it stops within 3.5 s, so two seconds later it has not moved.
        Do("touch Began 480 300", "wait 0.2", "touch Moved 480 200", "touch Ended 480 200");
        float released = RanksTop();
        Do("wait 1");
        Assert.True(RanksTop() < released - 50);
        Do("wait 2.5");
        float stopped = RanksTop();
        Do("wait 2");
        Assert.Equal(stopped, RanksTop());
        Do("key Escape", "wait 1.2");
        Assert.Equal(GUIStates.MainMenu, MainMenu.getGameState());
    }

    [Fact]
    public void ExitDialogClosesOnNoAndQuitsOnYes()
    {
        Menu(5);
        // Escape on the main menu opens the Exit dialog, and No closes it.
        Do("key Escape");
        Assert.True(MainMenu.onState((int)GUIStates.Exit));
        Press("\"No\"");
        Assert.Equal(GUIStates.MainMenu, MainMenu.getGameState());
        Do("key Escape");
        p1.setName("Monty");
        // Yes quits and saves the profile: experience 5, rank 1, then the name set just before
        // quitting.
        Press("\"Yes\"");
        Assert.True(Engine.quit);
        Assert.StartsWith("5\n1\nMonty\n", File.ReadAllText(DataIO.getPath()));
    }

    [Fact]
    public void PortugueseSystemLanguageGivesPortugueseTextsPagesAndPosters()
    {
        // With no profile and a Portuguese system language, the first run shows the BR tutorial
        // pages and Portuguese button texts, and a P1 win shows the Portuguese victory poster.
        Boot(lang: SystemLanguage.Portuguese);
        Do("wait 5");
        Assert.Contains("Guis/tutorial/BR_Tutorial_1", Do("look"));
        Press("\"Voltar\"");
        Do("wait 1.2");
        Assert.Contains("\"1 Jogador\"", Do("look"));
        game.gameWon(Players.P1, 10);
        Assert.Contains("Guis/poster_vitoria", Do("wait 0.1", "look"));
    }

    [Fact]
    public void OtherScreenSizesScaleAndCentreTheCanvas()
    {
        // At 1920x1080 the 960x540 canvas scales by 2 and fills the screen, so the Single Player
        // button is drawn at 144,108 with size 768x192.
        Menu(0, 1920, 1080);
        Assert.Contains("gui button 144,108 768x192 \"Single Player\"", Do("look"));
        Press("\"Options\"");
        Do("wait 1.2");
        Assert.Equal(GUIStates.Options, MainMenu.getGameState());

        // At 1024x768 the scale is 1024/960, giving a canvas 576 high; the 192 spare pixels become
        // two 96-high bars above and below, and clicks still reach the centred buttons.
        Menu(0, 1024, 768);
        string screen = Do("look");
        Assert.Contains("gui texture 0,0 1024x96 Guis/tarja", screen);
        Assert.Contains("gui texture 0,672 1024x96 Guis/tarja", screen);
        Press("\"Options\"");
        Do("wait 1.2");
        Assert.Equal(GUIStates.Options, MainMenu.getGameState());
    }
}

/*
 * Checks single rules behind the jobs by calling game methods directly inside the scenes Play
 * boots. It covers damage modifiers, rank steps, table laying and rebuilding, one-shot sounds, the
 * CPU's stone pick, war experience and the stronghold lost on a tie. Most tests start from a fresh
 * main menu for a profile with no experience and move time with waits. The CPU-pick test runs the
 * pick on a worker task, so a pick that never returns fails after 5 s instead of stalling the run.
 */
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The rules, branches and error paths the jobs rest on, in the scene the start builds.</summary>
public class RuleTests
{
    [Fact]
    public void ModifiersScaleOnlyTheDamageCollectedBeforeThem()
    {
        Menu();
        // The same types in a different order give different totals: P1's ammo follows its
        // infantry, while the CPU's ammo comes before its infantry and grenade.
        game.processStone(Players.P1, stone_type.infantry);
        game.processStone(Players.P1, stone_type.ammo);
        game.processStone(Players.CPU, stone_type.ammo);
        game.processStone(Players.CPU, stone_type.infantry);
        game.processStone(Players.CPU, stone_type.grenade);
        Assert.Equal(13, game.getDPS(Players.P1));
        Assert.Equal(10, game.getDPS(Players.CPU));
    }

    [Fact]
    public void RankStepsUpAndDownOneAtATime()
    {
        Menu();
        // 30 at rank 1 passes the 22 threshold once, giving rank 2 with 30 − 22 = 8; taking 10
        // gives rank 1 with 8 − 10 + 22 = 20, and taking 30 more stops at rank 1 with 0.
        p1.addExperience(30);
        Assert.Equal(2, p1.getRank());
        Assert.Equal(8, p1.getExperience());
        p1.subExperience(10);
        Assert.Equal(1, p1.getRank());
        Assert.Equal(20, p1.getExperience());
        p1.subExperience(30);
        Assert.Equal(1, p1.getRank());
        Assert.Equal(0, p1.getExperience());
        // Rank 20 stays 20 however much experience is added.
        p1.setRank(20).addExperience(1000);
        Assert.Equal(20, p1.getRank());
    }

    [Fact]
    public void TableIsLaidAfterHalfASecondAndRebuiltAfterTheDestroyClip()
    {
        Boot("0|1||" + Red + "|0|1|1");
        // 3.1 s after boot the 24 stones exist, but the table reports ready only half a second
        // later.
        Do("wait 3.1");
        Table table = Find<Table>();
        Assert.Equal(24, Object.FindObjectsOfType(typeof(Stone)).Length);
        Assert.False(table.isTableReady());
        Do("wait 0.5");
        Assert.True(table.isTableReady());
        Stone first = table.getStone(0), second = table.getStone(1);
        // Each stone's `stone` transform is its own child, never shared with another stone.
        Assert.Equal(first.transform, first.stone.parent);
        Assert.NotEqual(first.stone, second.stone);

        // resetTable removes every stone within 1.1 s, leaving empty slots, then lays 24 new
        // stones, which are ready half a second after they appear.
        table.StartCoroutine(table.resetTable());
        Do("wait 1.1");
        Assert.Empty(Object.FindObjectsOfType(typeof(Stone)));
        Assert.Null(table.getStone(0));
        Do("wait 4");
        Assert.Equal(24, Object.FindObjectsOfType(typeof(Stone)).Length);
        Do("wait 0.5");
        Assert.True(table.isTableReady());
    }

    [Fact]
    public void OneShotSoundsEndWithTheirClipAndMutedOnesDoNotPlay()
    {
        Menu();
        AudioSource button = MusicManager.play("SFX/FX/button");
        Assert.Equal("button", button.clip.name);
        Do("wait 0.4");
        // The one-shot source lives until its clip ends, between 0.4 and 0.6 s here; Unity's bool
        // test on a destroyed object gives false.
        Assert.True(button);
        Do("wait 0.2");
        Assert.False(button);
        ModelFX blank = (ModelFX)new GameObject("blank").AddComponent(typeof(ModelFX));
        // An empty sound name makes no "Audio: " object.
        blank.sound = "";
        blank.play();
        Assert.Null(GameObject.Find("Audio: "));
        // Muting SFX stops FX clips but not music clips.
        OptionsManager.muteSFX();
        Assert.Null(MusicManager.play("SFX/FX/button"));
        Assert.NotNull(MusicManager.play("SFX/Music/victory"));
    }

    [Fact]
    public async Task CpuCanPickTheLastStoneOfTheTable()
    {
        Menu();
        Do("wait 1");
        Table table = Find<Table>();
        AIManager ai = Find<AIManager>();
        // Only index 23 stays available, so the pick must return it; if the pick never returns,
        // WhenAny with a 5 s delay fails the test.
        for (int i = 0; i < 23; i++) table.getStone(i).setAvailable(false);
        Task<int> pick = Task.Run(() => ai.pickRandom());
        Assert.Same(pick, await Task.WhenAny(pick, Task.Delay(5000)));
        Assert.Equal(23, await pick);
    }

    [Fact]
    public void ALongWarGivesNoMoreExperienceThanAShortOne()
    {
        Menu();
        Press("\"Single Player\"");
        Do("wait 5");
        BattleManager battle = Find<BattleManager>();
        // Six alternating stronghold losses return war progress to 0, and the experience stays 10,
        // the same as for a short war.
        for (int i = 0; i < 6; i++)
        {
            battle.StartCoroutine(battle.destroyStrongHold(i % 2 == 0 ? Players.CPU : Players.P1));
            Do("wait 0.5");
        }
        Assert.Equal(0, battle.getWarProgress());
        Assert.Equal(10, battle.experience());
    }

    [Fact]
    public void EqualPiecesAndLifeCostP1TheStronghold()
    {
        Menu();
        Press("\"Single Player\"");
        Do("wait 5");
        // Six ammo each leaves the sides equal, and the availability check after this tie costs P1
        // the stronghold, giving progress −1.
        for (int i = 0; i < 6; i++)
        {
            game.processStone(Players.P1, stone_type.ammo);
            game.processStone(Players.CPU, stone_type.ammo);
        }
        game.StartCoroutine(game.checkAvailableStones());
        Do("wait 3.5");
        Assert.Equal(-1, Find<BattleManager>().getWarProgress());
    }
}

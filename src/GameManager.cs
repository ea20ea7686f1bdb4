/*
 * Runs the battle flow around matched stones. MatchingManager reports each picked pair through
 * matched, which records the stone for that player, sends instant damage through BattleManager,
 * sets a cooldown and ends the turn. Collected stones live in two static lists that the static
 * helpers also read, and startGame and reset clear them. Update polls the mouse and Escape each
 * frame against MainMenu's state mask to start the ready coroutine, leave the game-over screen,
 * pause, or open the exit dialog. Experience changes apply only to player1 and only in single
 * mode.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

public enum GameMode
{
    Single,
    Versus
}

public enum GUIStates
{
    /// <summary>
    /// Each state is a distinct bit, so several can be held together in one int mask, as when
    /// gameWon adds GameOver.
    /// </summary>
    MainMenu = 1 << 0,
    Battle = 1 << 1,
    GameOver = 1 << 2,
    Credits = 1 << 3,
    Pause = 1 << 4,
    Options = 1 << 5,
    Exit = 1 << 6,
    Tutorial = 1 << 7,
    Ranks = 1 << 8,
    Poster = 1 << 9
}

public enum LastPlay
{
    Matched,
    Mismatched
}

public enum Players
{
    P1,
    P2,
    /// <summary>
    /// CPU takes the second player's place in single mode; getStones and getPlayer treat any id
    /// other than P1 as the second player.
    /// </summary>
    CPU
}

public enum AvatarType
{
    heavy,
    infantry,
    panzer,
    smoker,
    badass
}

public enum AI_Mode
{
    easy,
    medium,
    hard
}

[System.Serializable]
public class GameManager : MonoBehaviour
{

    public Player player1;
    public Player player2;
    /// <summary>
    /// Set through setGameMode; until then it holds Single, the enum's zero value.
    /// </summary>
    private GameMode _game_mode;

    /// <summary>
    /// Static so other classes read it through isPlayerReady without an instance; both flags change
    /// together in setPlayerReady, and only Update sets the pending flag alone.
    /// </summary>
    static bool _playerReady = false;
	static bool _playerReadyPending = false;
    #region References

    BattleManager battleManager;

    #endregion

    /// <summary>
    /// Holds Time.time in whole seconds, truncated by the long cast, and Update ignores ready
    /// clicks before it; a match at 12.7 s gives 18.
    /// </summary>
    long _readyCooldown = 0;
    long gameOverAnimationTimeout = 0;

    #region References

    public MatchingManager matchingManager;

    #endregion
    /// <summary>
    /// Stone types each player has matched this battle, in match order; static so modifiersOf and
    /// getDPS read the same lists.
    /// </summary>
    static Array stonesP1 = new Array();
    static Array stonesP2 = new Array();

    static LastPlay lastPlay = LastPlay.Mismatched;
    static Array getStones(object pid)
    {
        // Any id other than P1, CPU included, maps to the second list.
        return pid.Equals(Players.P1) ? stonesP1 : stonesP2;
    }
    public static Array modifiersOf(object pid)
    {
        Array ret = new Array();
        Array stones = getStones(pid);
        foreach (object stone in stones)
        {
            // Each element is cast back to stone_type, which works because processStone pushes
            // only stone_type values.
            if (StoneManager.getStone((stone_type)stone).getClassType().Equals(class_type.modifier))
            {
                ret.Push(stone);
            }
        }
        return ret;
    }

    public static int getNextRankExp(int rank)
    {
        // Rank 1 needs 22, other ranks 20 plus 20 per rank, so rank 2 needs 60 and rank 3 needs
        // 80.
        return rank == 1 ? 22 : 20 + (rank * 20);
    }

    public virtual void processStone(Players pid, stone_type sid)
    {
        StoneInfo st = StoneManager.getStone(sid);
        // Instant-damage stones hit the opponent at once but are still recorded below; getDPS
        // skips them.
        if (class_type.instant_damage.Equals(st.getClassType()))
            StartCoroutine(battleManager.instantDamage(getOtherPlayerID(pid), st.getDPS()));
        getStones(pid).Push(sid);
    }

    public virtual void matched(Players pid, stone_type sid)
    {
        if (sid != stone_type.none)
        {
            lastPlay = LastPlay.Matched;
            processStone(pid, sid);
            // The next ready click waits six seconds after a match and three after a miss.
            _readyCooldown = (long)(Time.time + 6);
            MusicManager.playUnique("SFX/FX/airplane_fly_over");
        }
        else
        {
            lastPlay = LastPlay.Mismatched;
            _readyCooldown = (long)(Time.time + 3);
        }
        // The turn ends on both outcomes; MatchingManager has already switched its current player
        // before calling here.
        battleManager.endTurn();
    }

    public virtual IEnumerator checkAvailableStones()
    {
        // Acts only once both players hold 12 or more stones together; after 3 s the side with
        // fewer stones loses its stronghold, so 7 against 5 destroys P2's. On equal counts P1 wins
        // only with strictly more life, so equal life destroys P1's.
        int totalLength = stonesP1.length + stonesP2.length;
        if (totalLength >= 12)
        {
			yield return new WaitForSeconds(3);
            if (stonesP1.length > stonesP2.length)
            {
                Debug.Log("P1 tem mais peças");
				StartCoroutine(battleManager.destroyStrongHold(Players.P2));
            }
            else if (stonesP1.length < stonesP2.length)
            {
                Debug.Log("P2 tem mais peças");
				StartCoroutine(battleManager.destroyStrongHold(Players.P1));
            }
            else
            {
                StrongHold p1s = battleManager.getStrongHold(Players.P1);
                StrongHold p2s = battleManager.getStrongHold(Players.P2);
                if (!(p1s.getLife() <= p2s.getLife()))
                {
                    Debug.Log("P1 tem mais vida");
					StartCoroutine(battleManager.destroyStrongHold(Players.P2));
                }
                else
                {
                    Debug.Log("P2 tem mais vida");
					StartCoroutine(battleManager.destroyStrongHold(Players.P1));
                }
            }
        }
    }

    public virtual void startGame()
    {
        // The lists are static and outlive a game, so they are cleared before the managers start.
        stonesP1.Clear();
        stonesP2.Clear();

        battleManager.startGame();
        matchingManager.startGame();
    }

    public virtual void startTurn(Players pid)
    {
        // Sets both ready flags, so Update accepts no more ready clicks until a turn change clears
        // them.
        setPlayerReady(true);
        battleManager.startTurn(pid);
    }

    public virtual void reset()
    {
        stonesP1.Clear();
        stonesP2.Clear();

        // battleWon calls this before choosing who starts the next battle.
        battleManager.endTurn();
        matchingManager.reset();
    }

    public virtual Players playerStart()
    {
        // The starter alternates with the steps taken: even gives P1, odd gives P2, which becomes
        // CPU in single mode; 3 steps gives CPU in Single.
        int steps = battleManager.getStepsTaken();
        Players who = steps % 2 == 0 ? Players.P1 : Players.P2;
        if (who == Players.P2 && _game_mode == GameMode.Single)
            who = Players.CPU;
        return who;
    }

    public virtual void battleWon(Players pid)
    {
        reset();
        Debug.Log("End Battle!");
        matchingManager.setTurn(playerStart());
        MusicManager.playUnique("SFX/FX/pencil_check");
    }

    public virtual void playerQuit()
    {
        if (_game_mode.Equals(GameMode.Single))
            player1.subExperience(battleManager.experience() / 3f);
    }

    public virtual void gameWon(Players pid, int experience)
    {
        // Update ignores clicks on the game-over screen until five seconds after this.
        gameOverAnimationTimeout = (long)(Time.time + 5);
        GameOver.winner(pid, experience);
        MainMenu.addState((int)GUIStates.GameOver);
        // A P1 win adds the full amount; any other winner subtracts a third, so 90 experience
        // costs 30.
        if (_game_mode.Equals(GameMode.Single))
            if (pid.Equals(Players.P1))
                player1.addExperience(experience);
            else
                player1.subExperience(experience / 3f);
    }

    public virtual void playAnimation(Players pid, bool play)
    {
        matchingManager.playAnimation(pid, play);
    }

    public virtual int getDPS(object pid)
    {
        Array stones = getStones(pid);
        int sum = 0;
        // Stones fold in match order: each non-instant stone's process gets the running sum, and
        // its result, truncated to int, becomes the new sum; an empty list gives 0.
        foreach (object stone in stones)
        {
            StoneInfo s = StoneManager.getStone((stone_type)stone);
            if (s != null && !class_type.instant_damage.Equals(s.getClassType()))
                sum = (int)s.process(sum);
        }
        return sum;
    }

    public virtual Player getPlayer(Players pid)
    {
        return pid.Equals(Players.P1) ? player1 : player2;
    }

	public virtual Players getOtherPlayerID(Players pid)
    {
        // In single mode P1's opponent is CPU and every other id maps to P1; any other mode value
        // also returns P1.
        if (_game_mode == GameMode.Versus)
            return pid.Equals(Players.P1) ? Players.P2 : Players.P1;
        else if (_game_mode == GameMode.Single)
            return pid.Equals(Players.P1) ? Players.CPU : Players.P1;
        else return Players.P1;
    }

    public static LastPlay getLastPlay()
    {
        return lastPlay;
    }

    public static bool isPlayerReady()
    {
        return _playerReady;
    }

	/// <summary>
	/// Sets both flags together; the pending flag also blocks repeated ready clicks in Update while the
	/// playerReady coroutine is pending.
	/// </summary>
	public static void setPlayerReady(bool ready)
	{
		_playerReady = ready;
		_playerReadyPending = ready;
	}

    public virtual void setGameMode(GameMode gm)
    {
        _game_mode = gm;
    }

    public virtual GameMode getGameMode()
    {
        return _game_mode;
    }

    public virtual void exit()
    {
        player1.save();
        Application.Quit();
    }

    bool _enableEscapeExit = false;

    public virtual void Update()
    {
        // A ready click needs the battle state alone, a ready table, an expired cooldown and no
        // ready flag set or pending. The pending flag is set before the coroutine, so clicks
        // during its 0.2 s wait are ignored.
        if (MainMenu.onlyOnState((int)GUIStates.Battle) && Input.GetMouseButtonDown(0) && 
            !isPlayerReady() && matchingManager.isTableReady() && Time.time > _readyCooldown
			&& !_playerReadyPending)
        {
			_playerReadyPending = true;
            StartCoroutine(matchingManager.playerReady());
        }
        if (MainMenu.onState((int)GUIStates.GameOver) && Input.GetMouseButtonDown(0) && !MainMenu.isInTransition() &&
            Time.time > gameOverAnimationTimeout)
        {
            // A click after the game-over timeout clears the scenario, shows an interstitial ad,
            // returns to the main menu and stops the game-over tracks.
            battleManager.resetScenario();
            Ads.showInterstitial();
            MainMenu.setGameState(GUIStates.MainMenu);
            MusicManager.stopGameOverSounds();
        }

        if (MainMenu.onlyOnState((int)GUIStates.Battle) && Input.GetKeyUp(KeyCode.Escape))
        {
            Debug.Log("Pausing");
            MainMenu.addState((int)GUIStates.Pause);
        }

        if (MainMenu.onlyOnState((int)GUIStates.MainMenu))
        {
            // Exit needs a key-down seen in the main menu before the key-up, so an Escape pressed
            // in another state and released here does not open the exit dialog.
            if (Input.GetKeyDown(KeyCode.Escape))
                _enableEscapeExit = true;
            if (Input.GetKeyUp(KeyCode.Escape) && _enableEscapeExit)
            {
                _enableEscapeExit = false;
                MainMenu.addState((int)GUIStates.Exit);
            }
        }
    }

    public virtual void Awake()
    {
        // Taken from the same GameObject; every method that uses battleManager relies on Awake
        // having run first.
        battleManager = (BattleManager)GetComponent(typeof(BattleManager));
    }
}

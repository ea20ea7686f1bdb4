/*
 * Runs the battle between the two players' strongholds as a tug of war. While a turn runs,
 * FixedUpdate drains the turn player's stronghold by the opponent's DPS each physics step. When a
 * stronghold falls, destroyStrongHold moves warProgress by one: down when P1's falls, up when P2's
 * falls. A lead of 2 ends the game, while a smaller lead only resets both strongholds for the next
 * battle. warProgress also eases the scenario's x position, 46 units per point.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
[Serializable]
public partial class BattleManager : MonoBehaviour
{
    public GameManager gameManager;
    public StrongHold strongHold1;
    public StrongHold strongHold2;
    public Transform scenario;
    /// <summary>
    /// Signed balance of strongholds lost. P2's losses count up and P1's count down, and a value of
    /// ±2 ends the game.
    /// </summary>
    private int warProgress;
    private bool playing;
    private Players turnPlayer;
    /// <summary>
    /// Strongholds destroyed so far in this game; experience is computed from it.
    /// </summary>
    private int stepsTaken;

    public virtual int getWarProgress()
    {
        return warProgress;
    }

    public virtual void startTurn(Players pid)
    {
        playing = true;
        turnPlayer = pid;
        // The opponent's animation runs during the turn, matching FixedUpdate, where the
        // opponent's DPS deals the damage.
        gameManager.playAnimation(gameManager.getOtherPlayerID(turnPlayer), true);
    }

    public virtual void endTurn()
    {
        playing = false;
        gameManager.playAnimation(gameManager.getOtherPlayerID(turnPlayer), false);
        StartCoroutine(gameManager.checkAvailableStones());
    }

    public virtual StrongHold getStrongHold(Players player)
    {
        return (player == Players.P1 ? strongHold1 : strongHold2);
    }

    public virtual void startGame()
    {
        strongHold1.startGame();
        strongHold2.startGame();
        resetGame();
    }

    public virtual void reset()
    {
        strongHold1.reset();
        strongHold2.reset();
    }

    public virtual void resetScenario()
    {
        Vector3 vector = scenario.position;
        // Snaps the scenario straight to x = 0 instead of easing it, matching warProgress going
        // back to 0 in resetGame.
        vector.x = 0;
        scenario.position = vector;
        resetGame();
    }

    public virtual void resetGame()
    {
        reset();
        stepsTaken = 0;
        warProgress = 0;
    }

    public virtual int getStepsTaken()
    {
        return stepsTaken;
    }

    /// <summary>
    /// Experience drops by the triangular number of strongholds lost: 0 steps gives 25, 3 steps
    /// gives 19, 5 gives 10, and more than 5 stay at 10.
    /// </summary>
    public virtual int experience()
    {
        int xp;
        if (stepsTaken > 5)
        {
            xp = 10;
        }
        else
        {
            xp = 25 - (((1 + stepsTaken))*stepsTaken/2);
        }
        return xp;
    }

    public virtual IEnumerator destroyStrongHold(Players player)
    {
        // The new value is kept locally and stored only after the 0.4 s wait, so FixedUpdate keeps
        // easing the scenario toward the old position until then.
        int tempProgress = warProgress;
        stepsTaken = stepsTaken + 1;
        if (player == Players.P1)
        {
            tempProgress--;
        }
        else
        {
            tempProgress++;
        }
        // E.g. at 1, P2 losing again gives 2 and P1 wins the game. At 0, either loss gives ±1 and
        // only the battle is won.
        if (Mathf.Abs(tempProgress) >= 2)
        {
            Debug.Log("GameOver!!");
            // experience reads stepsTaken, which already counts this loss.
            gameManager.gameWon(gameManager.getOtherPlayerID(player), experience());
        }
        else
        {
            Debug.Log("Battle Won!!");
            gameManager.battleWon(gameManager.getOtherPlayerID(player));
            reset();
        }
        yield return new WaitForSeconds(0.4f);
        warProgress = tempProgress;
    }

    public virtual float getLifeOf(Players player)
    {
        return (player == Players.P1 ? strongHold1.getLife() : strongHold2.getLife());
    }

    public virtual IEnumerator instantDamage(Players pid, float damage)
    {
        // The damage lands 3 seconds after the coroutine starts.
        yield return new WaitForSeconds(3);
        if (getStrongHold(pid).damage(damage))
        {
            // Clearing playing stops FixedUpdate's continuous damage for the rest of this turn.
            playing = false;
            StartCoroutine(destroyStrongHold(pid));
        }
    }

    public virtual void FixedUpdate()
    {
        if (playing && GameManager.isPlayerReady() && MainMenu.onlyOnState((int)GUIStates.Battle))
        {
            {
                Players opponent = gameManager.getOtherPlayerID(turnPlayer);
                int opponentDPS = gameManager.getDPS(opponent);
                // Damage is scaled by Time.deltaTime, so opponentDPS is applied per second. A true
                // result ends the turn and destroys the stronghold.
                if (getStrongHold(turnPlayer).damage(opponentDPS*Time.deltaTime))
                {
                    playing = false;
                    StartCoroutine(destroyStrongHold(turnPlayer));
                }
            }
        }
        // At ±2 the game is over and the scenario stays where it was.
        if (Mathf.Abs(warProgress) <= 1)
        {
            // Lerp by Time.deltaTime closes a small fraction of the remaining gap each step,
            // easing toward -46 per point of progress: -46 at 1, 46 at -1.
            float x = Mathf.Lerp(scenario.position.x, -46*warProgress, Time.deltaTime);
            Vector3 vector = scenario.position;
            vector.x = x;
            scenario.position = vector;
        }
    }

    public virtual void Main()
    {
    }
}

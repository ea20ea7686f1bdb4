/*
 * Tracks whose turn it is and the first stone picked, and judges each pair. selected stores the
 * first stone; on the second it switches the turn, then reports the result to GameManager for the
 * player who picked. The current player is static so other classes read it without an instance,
 * and every turn change clears the ready flag, so the next player must click ready again.
 */
using UnityEngine;
using System.Collections;

public enum MatchState
{
    Matching,
    Matched,
    Mismatched
}

[System.Serializable]
public class MatchingManager : MonoBehaviour
{

    public GameManager gameManager;
    public Table table;
    public Transform plane;

    Stone _previousStone = null;
    static Players _currentPlayer = Players.P1;

    public virtual IEnumerator playerReady()
    {
        // After a short delay, starts the turn for whoever is current.
        yield return new WaitForSeconds(0.2f);
        gameManager.startTurn(_currentPlayer);
    }

    public virtual bool isTableReady()
    {
        return table.isTableReady();
    }

    public virtual object isPlayerReady()
    {
        bool result = GameManager.isPlayerReady();
        // Returns this manager when ready and a boxed false otherwise; callers convert it to bool.
        return result ? (object)this : result; 
    }

    public virtual Player getPlayer()
    {
        return gameManager.getPlayer(_currentPlayer);
    }

    public virtual void startGame()
    {
        GameManager.setPlayerReady(false);
        table.setRank(gameManager.getPlayer(Players.P1).getRank());
        _currentPlayer = Players.P1;
        table.reshufle();
    }

    public virtual void reset()
    {
        GameManager.setPlayerReady(false);
        _previousStone = null;
        StartCoroutine(table.resetTable());
    }

    public virtual MatchState selected(Stone stone)
    {
        MatchState result;
        if (_previousStone == null)
        {
            _previousStone = stone;
            result = MatchState.Matching;
        }
        else
        {
            // The picker and both types are captured before _changeTurn clears the first stone and
            // switches the player.
            Players who = _currentPlayer;
            stone_type psid = _previousStone.getStoneType();
            stone_type sid = stone.getStoneType();

            _changeTurn();

            if (psid.Equals(sid))
            {
                // On a match the plane plays its delivery animation, tinted with the dark variant
                // of the scoring player's colour.
                plane.animation.Play("delivery");
                (plane.gameObject.GetComponent(typeof(ColoredObject)) as ColoredObject).color = 
                    Stone.getColorFor("dark", gameManager.getPlayer(who).getColor());

                gameManager.matched(who, psid);
                // Modifier stones also change that player's stones on the table.
                if (class_type.modifier.Equals(stone.getClassType()))
                    table.modifyStones(who, psid);

                result = MatchState.Matched;                
            }
            else
            {
                gameManager.matched(who, stone_type.none);
                result = MatchState.Mismatched;
            }
        }
        return result;
    }

    public virtual void playAnimation(Players pid, bool play)
    {
        table.playAnimation(pid, play);
    }

    public virtual void setTurn(Players pid)
    {
        _previousStone = null;
        GameManager.setPlayerReady(false);
        _currentPlayer = pid;
    }

    void _changeTurn()
    {
        _previousStone = null;
        GameManager.setPlayerReady(false);

        // Single mode alternates P1 and CPU, and any player other than P1 becomes P1.
        if (gameManager.getGameMode() == GameMode.Versus)
            _currentPlayer = _currentPlayer.Equals(Players.P1) ? Players.P2 : Players.P1;
        else
            _currentPlayer = _currentPlayer.Equals(Players.P1) ? Players.CPU : Players.P1;
    }

    public static Players getCurrentPlayer()
    {
        return _currentPlayer;
    }
}

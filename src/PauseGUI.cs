/*
 * Shows the pause menu as a layer over the game, with resume, options and exit buttons, and
 * resumes on Escape. resume marks the player not ready and sets a one-shot flag, which wasItPaused
 * reads and clears.
 */
using UnityEngine;
using System;
[Serializable]
public partial class PauseGUI : MonoBehaviour
{
    public GUIStyle buttonStyle;
    public GUIStyle labelStyle;
    public GameManager gameManager;
    [NonSerialized]
    private static bool wasPaused;
    public bool enableResume;

    public virtual void resume()
    {
        GameManager.setPlayerReady(false);
        wasPaused = true;
        MainMenu.removeState((int)GUIStates.Pause);
    }

    public virtual void pauseGUI()
    {
        MainMenu.background((int)GUIStates.Pause);
        // The buttons respond only when Pause is the top layer, so they do nothing while Options
        // is opened over it.
        if (MainMenu.onTopLayer((int)GUIStates.Pause))
        {
            if (GUI.Button(new Rect(288, 122, 384, 96), I18n.T("resume"), buttonStyle))
            {
                MainMenu.playButtonSound();
                resume();
            }
            if (GUI.Button(new Rect(288, 230, 384, 96), I18n.T("options"), buttonStyle))
            {
                MainMenu.playButtonSound();
                MainMenu.addState((int)GUIStates.Options);
            }
            if (GUI.Button(new Rect(288, 338, 384, 96), I18n.T("exit"), buttonStyle))
            {
                MainMenu.playButtonSound();
                MainMenu.changeStateTo(GUIStates.MainMenu);
                // Clears sounds whose name contains "attack" before the game is quit.
                MusicManager.killSoundsWith("attack");
                gameManager.playerQuit();
            }
        }
    }

    public virtual void Update()
    {
        // Escape has to go down while Pause is open and Options is not, which sets enableResume.
        // Only its release then resumes, so a release whose press came before Pause opened is
        // ignored.
        if (MainMenu.onState((int)GUIStates.Options) == false && MainMenu.onState((int)GUIStates.Pause) && Input.GetKeyDown(KeyCode.Escape))
        {
            enableResume = true;
        }
        if (MainMenu.onState((int)GUIStates.Options) == false && MainMenu.onState((int)GUIStates.Pause) && Input.GetKeyUp(KeyCode.Escape) && enableResume)
        {
            enableResume = false;
            resume();
        }
    }

    public static bool wasItPaused()
    {
        // Read and clear: only the first call after a resume returns true.
        bool result = wasPaused;
        wasPaused = false;
        return result;
    }

    public virtual void Main()
    {
    }
}

/*
 * Shows the ranks chart as one tall image inside a scroll view that follows touch drags and
 * flicks. A back button or Escape returns to the main menu.
 */
using UnityEngine;
using System;
[Serializable]
public partial class RanksGUI : MonoBehaviour
{
    public GUIStyle buttonStyle;
    public GUIStyle textStyle;
    /// <summary>
    /// These touch fields hold inertia state between frames and are passed by reference to
    /// TutorialGUI.scrollByTouch.
    /// </summary>
    private float scroll_velocity;
    private float inertia_duration;
    private float time_touch_phase_ended;
    private float touch_delta_start;
    private float touch_start_time;
    private float touch_delta_time;
    private float touch_delta;

    public RanksGUI()
    {
        // Flick inertia fades over 3 seconds.
        inertia_duration = 3;
    }
    private Vector2 scroll_position;
    
    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        // Escape acts only when Ranks is the only GUI state.
        if (MainMenu.onlyOnState((int)GUIStates.Ranks))
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                MainMenu.changeStateTo(GUIStates.MainMenu);
            }
        }
    }

    public virtual void ranksGUI()
    {
        MainMenu.background((int)GUIStates.Credits);
        // Touch is applied before BeginScrollView, so this frame's updated scroll_position is
        // used.
        touchControl();
        // A 960x540 window onto content 3500 units tall; the two style arguments hide the
        // scrollbars.
        scroll_position = GUI.BeginScrollView(new Rect(0, 0, 960, 540), scroll_position, new Rect(0, 0, 960, 3500), GUIStyle.none, GUIStyle.none);
        // The texture path comes from a localization key, so each language can point to its own
        // chart.
        GUI.DrawTexture(new Rect(0, 0, 960, 3500), ((Texture2D)(Resources.Load(I18n.T("all_ranks"), typeof(Texture2D)))));
        GUI.EndScrollView();
        if (GUI.Button(new Rect(740, 450, 230, 70), I18n.T("back"), buttonStyle))
        {
            MainMenu.changeStateTo(GUIStates.MainMenu);
            MainMenu.playButtonSound();
        }
    }

    public virtual void touchControl()
    {
        TutorialGUI.scrollByTouch(ref scroll_position, ref scroll_velocity, ref time_touch_phase_ended, ref touch_delta_start,
            ref touch_start_time, ref touch_delta_time, ref touch_delta, inertia_duration);
    }

    public virtual void Main()
    {
    }
}

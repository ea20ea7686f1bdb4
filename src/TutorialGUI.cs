/*
 * Presents four tutorial pages as a stack of cards that the player flips with buttons, arrow keys
 * or touch scrolling. _step is the index of the front page. Pages before it fall down and tilt
 * away, while the rest ease back to rest. Update advances the animation each frame, and the GUI
 * call draws each page from the same position and rotation arrays. scrollByTouch is static and
 * keeps all its state in the caller's fields, so other screens reuse it.
 */
using UnityEngine;
using System;
[Serializable]
public partial class TutorialGUI : MonoBehaviour
{
    public GUIStyle buttonStyle;
    /// <summary>
    /// Animated y offset for each page, indexed 0 to 3; _currentRot holds the matching rotation in
    /// degrees.
    /// </summary>
    private float[] _currentPos;
    private float[] _currentRot;
    /// <summary>
    /// _targetYShow and _targetRShow keep their default of 0, the resting place.
    /// </summary>
    private float _targetYShow;
    private float _targetYHide;
    private float _targetRShow;
    private float _targetRHide;
    /// <summary>
    /// Index of the front page, kept within 0 to 3 by nextPage and prevPage.
    /// </summary>
    private int _step;
    private Vector2 scroll_position;
    private float scroll_velocity;
    private float inertia_duration;
    private float time_touch_phase_ended;
    private float touch_delta_start;
    private float touch_start_time;
    private float touch_delta_time;
    private float touch_delta;

    public TutorialGUI()
    {
        _currentPos = new float[4];
        _currentRot = new float[4];
        _targetYHide = 1500.0f;
        _targetRHide = 30.0f;
        inertia_duration = 3;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (MainMenu.onState((int)GUIStates.Tutorial))
        {
            checkArrows();
            touchControl();
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                MainMenu.changeStateTo(GUIStates.MainMenu);
            }
            updatePositions();
        }
    }

    public virtual void updatePositions()
    {
        int i = 3;
        // Pages from _step upward ease toward rest quickly, moving 5 × deltaTime of the gap each
        // frame.
        for (;i >= _step; --i)
        {
            {
                _currentPos[i] = Mathf.Lerp(_currentPos[i], _targetYShow, Time.deltaTime*5);
                _currentRot[i] = Mathf.Lerp(_currentRot[i], _targetRShow, Time.deltaTime*5);
            }
        }
        i = _step - 1;
        // Pages already flipped ease toward y 1500 and 30 degrees more slowly, at 1.5 × deltaTime,
        // so they drift off.
        for (;i >= 0; --i)
        {
            {
                _currentPos[i] = Mathf.Lerp(_currentPos[i], _targetYHide, Time.deltaTime*1.5f);
                _currentRot[i] = Mathf.Lerp(_currentRot[i], _targetRHide, Time.deltaTime*1.5f);
            }
        }
    }

    public virtual void tutorialGUI()
    {
        MainMenu.background((int)GUIStates.Tutorial);
        scroll_position = GUI.BeginScrollView(new Rect(0, 0, 960, 540), scroll_position, new Rect(0, 0, 1010, 1010), GUIStyle.none, GUIStyle.none);
        int i = 3;
        // Pages are drawn from 3 down to 0, so lower-numbered pages end up on top.
        for (;i >= 0; --i)
        {
            {
                {
                    // Each page turns about its own top-left corner, which sits 30 units further
                    // right per page. The call with the negated angle undoes the turn before the
                    // next page is drawn.
                    GUIUtility.RotateAroundPivot(_currentRot[i], new Vector2(-50 + i*30, _currentPos[i]));
                    GUI.DrawTexture(new Rect(-50 + i*30, _currentPos[i], 1010, 1010), ((Texture2D)(Resources.Load(I18n.T("tuts_" + i), typeof(Texture2D)))));
                    GUIUtility.RotateAroundPivot(-_currentRot[i], new Vector2(-50 + i*30, _currentPos[i]));
                }
            }
        }
        GUI.EndScrollView();
        // Next is hidden on the last page, and Prev on the first.
        if (_step < 3)
        {
            if (GUI.Button(new Rect(830, 250, 140, 70), I18n.T("nex"), buttonStyle))
            {
                nextPage();
                MusicManager.play("SFX/FX/paper_flip");
            }
        }
        if (_step > 0)
        {
            if (GUI.Button(new Rect(-10, 250, 140, 70), I18n.T("prev"), buttonStyle))
            {
                prevPage();
                MusicManager.play("SFX/FX/paper_flip");
            }
        }
        if (GUI.Button(new Rect(740, 450, 230, 70), I18n.T("back"), buttonStyle))
        {
            MainMenu.changeStateTo(GUIStates.MainMenu);
            MainMenu.playButtonSound();
        }
    }

    private void nextPage()
    {
        ++_step;
        // Clamped to the last page, index 3.
        if (_step >= 3)
        {
            _step = 3;
        }
    }

    private void prevPage()
    {
        --_step;
        if (_step < 0)
        {
            _step = 0;
            return;
        }
        // The returning page restarts at y 1500, below the view, so updatePositions lifts it
        // straight back into place.
        _currentPos[_step] = 1500;
    }

    public virtual void touchControl()
    {
        scrollByTouch(ref scroll_position, ref scroll_velocity, ref time_touch_phase_ended, ref touch_delta_start,
            ref touch_start_time, ref touch_delta_time, ref touch_delta, inertia_duration);
    }

    /// <summary>
    /// Touch scrolling with inertia, on the caller's own fields (RanksGUI uses it too): a drag moves
    /// the view by half the finger's travel; a flick keeps it moving, easing to a stop.
    /// </summary>
    public static void scrollByTouch(ref Vector2 scroll_position, ref float scroll_velocity, ref float time_touch_phase_ended,
        ref float touch_delta_start, ref float touch_start_time, ref float touch_delta_time, ref float touch_delta,
        float inertia_duration)
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            // A new touch records its start time and y for the flick speed and stops any inertia.
            if (touch.phase == TouchPhase.Began)
            {
                touch_start_time = Time.time;
                touch_delta_start = touch.position.y;
                scroll_velocity = 0;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                // While dragging, the view scrolls by half the finger's movement in each frame.
                scroll_position.y = scroll_position.y + (touch.deltaPosition.y*0.5f);
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                // Flick speed is the average over the whole touch. For example, 300 px in 0.5 s is
                // 600 px/s, which passes the 400 threshold and gives a velocity of 360.
                touch_delta_time = (Time.time - touch_start_time);
                touch_delta = touch.position.y - touch_delta_start;
                if (Mathf.Abs(touch_delta/touch_delta_time) >= 400)
                {
                    scroll_velocity = (touch_delta/touch_delta_time)*0.6f;
                    time_touch_phase_ended = Time.time;
                }
            }
        }
        if (scroll_velocity != 0)
        {
            // Lerp clamps interp to 1, so the velocity falls linearly to 0 over inertia_duration
            // seconds.
            float interp = (Time.time - time_touch_phase_ended)/inertia_duration;
            float frameVelocity = Mathf.Lerp(scroll_velocity, 0, interp);
            scroll_position.y = scroll_position.y + (frameVelocity*Time.deltaTime);
            // interp is compared with inertia_duration, not with 1. With a duration of 3, the
            // velocity is cleared only after 9 s and adds no movement after the first 3 s.
            if (interp >= inertia_duration)
            {
                scroll_velocity = 0;
            }
        }
    }

    public virtual void checkArrows()
    {
        // The else if allows only one page turn per frame, even if both keys are pressed.
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            nextPage();
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            prevPage();
        }
    }

    public virtual void Main()
    {
    }
}

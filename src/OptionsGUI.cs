/*
 * Draws and handles the options screen, where the player mutes or unmutes sound effects and music.
 * The screen can be the only GUI state, reached from the main menu, or a layer added over another
 * state. backs leaves it in the matching way: it changes to the main menu in the first case.
 * Otherwise it removes only the Options layer, so the state beneath shows again.
 */
using UnityEngine;
using System;
[Serializable]
public partial class OptionsGUI : MonoBehaviour
{
    public GUIStyle emptyStyle;
    public GUIStyle buttonStyle;
    public GUIStyle textStyle;

    /// <summary>
    /// Draws the options screen over the Options state; each mute row is an invisible button over
    /// the form, with a strike texture drawn when that channel is muted.
    /// </summary>
    public virtual void optionsGUI()
    {
        MainMenu.background((int)GUIStates.Options);
        // The form texture is loaded from Resources on every GUI call.
        GUI.DrawTexture(new Rect(142, -135, 675, 675), ((Texture2D)(Resources.Load("Guis/option_form", typeof(Texture2D)))));
        // emptyStyle with no text makes an invisible button over the whole row, so the form's own
        // drawing shows through.
        if (GUI.Button(new Rect(214, 238, 300, 100), string.Empty, emptyStyle))
        {
            OptionsManager.toggleMuteSFX();
            MainMenu.playButtonSound();
        }
        if (GUI.Button(new Rect(214, 349, 300, 100), string.Empty, emptyStyle))
        {
            OptionsManager.toggleMuteMusic();
            MainMenu.playButtonSound();
        }
        // The strikes are checked after the buttons, so they already show this frame's toggle.
        if (OptionsManager.isSFXMuted())
        {
            GUI.DrawTexture(new Rect(350, 260, 200, 50), ((Texture2D)(Resources.Load("Guis/HUD_risco_OPTIONS", typeof(Texture2D)))));
        }
        if (OptionsManager.isMusicMuted())
        {
            GUI.DrawTexture(new Rect(350, 370, 200, 50), ((Texture2D)(Resources.Load("Guis/HUD_risco_OPTIONS", typeof(Texture2D)))));
        }
        if (GUI.Button(new Rect(740, 450, 230, 70), I18n.T("back"), buttonStyle))
        {
            MainMenu.playButtonSound();
            backs();
        }
    }

    public virtual void Update()
    {
        // Uses onState rather than onlyOnState, so Escape also works when Options is layered over
        // another screen.
        if (MainMenu.onState((int)GUIStates.Options) && Input.GetKeyUp(KeyCode.Escape))
        {
            backs();
        }
    }

    public virtual void backs()
    {
        if (MainMenu.onlyOnState((int)GUIStates.Options))
        {
            MainMenu.changeStateTo(GUIStates.MainMenu);
        }
        else
        {
            MainMenu.removeState((int)GUIStates.Options);
        }
    }

    public virtual void Main()
    {
    }
}

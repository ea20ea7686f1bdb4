/*
 * Plays and stops sounds loaded from Resources. Each sound gets its own GameObject named "Audio: "
 * plus its path, and stop and muteMusicSounds find sounds again by that name. Background music
 * loops and switches between battle and menu tracks, with static flags that stop either from
 * starting twice. Victory and defeat play once over silenced music, and stopGameOverSounds brings
 * back the menu track. Mute settings come from OptionsManager and are checked when a sound starts
 * and, through the mute methods, on sounds already playing.
 */
using UnityEngine;

[System.Serializable]
public class MusicManager : MonoBehaviour
{

    /// <summary>
    /// Set when a loop starts and cleared when the other track starts, so repeated calls do not
    /// stack copies.
    /// </summary>
    static public bool battle_music = false;
    static public bool menu_music = false;
    /// <summary>
    /// Records which game-over track is playing so stopGameOverSounds stops the right one.
    /// </summary>
    static public bool defeat_music = false;
    static public bool victory_music = false;


    static public AudioSource playUnique(string sound, bool loop)
    {
        // An earlier object of the same path is destroyed first, so a repeat call restarts the
        // sound instead of layering another copy.
        stop(sound);
        return play(sound, loop);
    }

    static public AudioSource playUnique(string sound)
    {
        stop(sound);
        return play(sound, false);
    }

    static public AudioSource play(string sound)
    {
        return play(sound, false);
    }

    /// <summary>
    /// Paths containing "Music" follow the music mute and all others the SFX mute; a muted sound,
    /// or one with no clip, returns null. Each sound gets its own object named after the path so
    /// stop can find it, and one-shots destroy themselves after the clip length.
    /// </summary>
    static public AudioSource play(string sound, bool loop)
    {
        if ((sound.Contains("Music") && OptionsManager.isMusicMuted()) || (!sound.Contains("Music") && OptionsManager.isSFXMuted()))
            return null;
        AudioClip clip = Resources.Load(sound, typeof(AudioClip)) as AudioClip;
        if (clip == null)
            return null;
        GameObject go = new GameObject("Audio: " + sound);
        // The object sits one unit lower on z than the camera.
        go.transform.position = Camera.main.transform.position;
        go.transform.position = new Vector3(go.transform.position.x, go.transform.position.y, go.transform.position.z - 1);
        AudioSource audioS = (AudioSource)go.AddComponent(typeof(AudioSource));
        audioS.clip = clip;
        audioS.volume = 1;
        audioS.pitch = 1;
        audioS.Play();
        // Non-looping sounds are destroyed after one clip length; loops last until stopped or
        // killed.
        if (!loop)
            Destroy(go, clip.length);
        audioS.loop = loop;
        return audioS;
    }

    static public void stop(string sound)
    {
        GameObject go = GameObject.Find("Audio: " + sound);
        if (go != null) Destroy(go);
    }

    static public void muteSFXSounds(bool on)
    {
        // Sets volume 1 when on is true and 0 when false on each live source with a clip; the
        // sources stay alive.
        foreach (AudioSource audio in FindObjectsOfType(typeof(AudioSource)) as AudioSource[])
        {
            // The music clips battle, menu, victory and defeat are skipped so SFX muting leaves them
            // playing.
            if (audio && audio.clip && audio.clip.name != "battle" && audio.clip.name != "menu"
                && audio.clip.name != "victory" && audio.clip.name != "defeat")
                if (on)
                    audio.volume = 1f;
                else
                    audio.volume = 0;
        }
    }

    static public void muteMusicSounds(bool on)
    {
        // Finds the tracks by the names play gives them; when music is turned on and a track is
        // missing, playBackgroundMusic starts the one for the current state.
        GameObject go_battle = GameObject.Find("Audio: SFX/Music/battle");
        GameObject go_menu = GameObject.Find("Audio: SFX/Music/menu");
        if (go_battle)
        {
            AudioSource audio = (AudioSource)go_battle.GetComponent(typeof(AudioSource));
            if (on)
                audio.volume = 1f;
            else
                audio.volume = 0;
        } else if (on) playBackgroundMusic();
        if (go_menu)
        {
            AudioSource audio = (AudioSource)go_menu.GetComponent(typeof(AudioSource));
            if (on)
                audio.volume = 1f;
            else
                audio.volume = 0;
        } else if (on) playBackgroundMusic();
    }

    static public void killSoundsWith(string keyword)
    {
        foreach (AudioSource audio in FindObjectsOfType(typeof(AudioSource)) as AudioSource[])
        {
            // Matches on the clip name, not the object name, and destroys the whole object.
            if (audio && audio.clip && audio.clip.name.Contains(keyword))
                Destroy(audio.gameObject);
        }
    }

    static public void playBattleMusic()
    {

        // The menu track is killed even when battle music is already flagged; the battle loop
        // starts only if not flagged and music is unmuted.
        killSoundsWith("menu");
        if (!battle_music && !OptionsManager.isMusicMuted())
        {
            play("SFX/Music/battle", true);
            battle_music = true;
            menu_music = false;
        }
    }

    static public void playMenuMusic()
    {
        killSoundsWith("battle");
        if (!menu_music && !OptionsManager.isMusicMuted())
        {
            play("SFX/Music/menu", true);
            menu_music = true;
            battle_music = false;
        }
    }

    static public void playBackgroundMusic()
    {
        if (MainMenu.onState((int)GUIStates.Battle))
            playBattleMusic();
        else
            playMenuMusic();
    }

    static public void playVictoryMusic()
    {
        // Sound effects stop and the victory track plays once, while background music is silenced
        // but kept alive so it can be turned back up.
        stopSFXSounds();
        play("SFX/Music/victory");
        muteMusicSounds(false);
        victory_music = true;
    }

    static public void playDefeatMusic()
    {
        stopSFXSounds();
        play("SFX/Music/defeat");
        muteMusicSounds(false);
        defeat_music = true;
    }

    static public void stopGameOverSounds()
    {
        // With neither flag set this still tries the victory track, and stop does nothing when no
        // such object exists.
        if (defeat_music)
            stop("SFX/Music/defeat");
        else
            stop("SFX/Music/victory");
        // Background volume comes back only when music is unmuted; playMenuMusic then kills battle
        // music and starts the menu loop if it is not flagged.
        if (!OptionsManager.isMusicMuted())
            muteMusicSounds(true);
        victory_music = false;
        defeat_music = false;
        playMenuMusic();
    }

    static public void stopSFXSounds()
    {
        foreach (AudioSource audio in FindObjectsOfType(typeof(AudioSource)) as AudioSource[])
        {
            // Removes only the AudioSource component and keeps its object; battle and menu tracks
            // stay, but a playing victory or defeat track is removed too.
            if (audio && audio.clip && audio.clip.name != "battle" && audio.clip.name != "menu")
                Destroy(audio);
        }
    }
}

/*
 * Holds static SFX and music mute flags that MusicManager.play checks before starting any sound.
 */
using UnityEngine;

[System.Serializable]
public class OptionsManager : MonoBehaviour
{
    static public bool _muted_sfx = false;
    static public bool _muted_music = false;

    static public bool isSFXMuted()
    {
        return _muted_sfx;
    }

    static public void muteSFX()
    {
        _muted_sfx = true;
    }

    static public void unmuteSFX()
    {
        _muted_sfx = false;
    }

    /// <summary>
    /// Toggling also updates sounds already playing, passing the new unmuted state as
    /// MusicManager's on argument; muteSFX, unmuteSFX and their music versions affect only later
    /// sounds.
    /// </summary>
    static public void toggleMuteSFX()
    {
        _muted_sfx = !_muted_sfx;
        MusicManager.muteSFXSounds(!_muted_sfx);
    }

    static public bool isMusicMuted()
    {
        return _muted_music;
    }

    static public void muteMusic()
    {
        _muted_music = true;
    }

    static public void unmuteMusic()
    {
        _muted_music = false;
    }

    static public void toggleMuteMusic()
    {
        _muted_music = !_muted_music;
        MusicManager.muteMusicSounds(!_muted_music);
    }
}

// Stand-in for the sound plug-in (not the plug-in): nothing is heard. It keeps the current music
// and the mute flags and prints what plays.
using UnityEngine;

public static class SoundManager
{
    private static AudioClip _music;
    private static bool _muted, _musicMuted, _sfxMuted;
    private static float _crossDuration;

    public static void SetCrossDuration(float duration) { _crossDuration = duration; }

    public static void Play(AudioClip clip, bool loop)
    {
        _music = clip;
        Debug.Log("Sound: music " + (clip == null ? "none" : clip.name) + (loop ? " (loop)" : "") + (IsMusicMuted() ? " (muted)" : ""));
    }

    public static void StopMusic()
    {
        _music = null;
        Debug.Log("Sound: music stopped");
    }

    public static void PlaySFX(string name) { PlaySFX(name, false, 1f); }

    public static void PlaySFX(string name, bool loop, float pitch)
    {
        if (!IsSFXMuted()) Debug.Log("Sound: sfx " + name);
    }

    public static bool IsMuted() { return _muted; }
    public static bool IsMusicMuted() { return _muted || _musicMuted; }
    public static bool IsSFXMuted() { return _muted || _sfxMuted; }

    public static bool Mute() { return Mute(!_muted); }
    public static bool Mute(bool toggle) { _muted = toggle; return _muted; }
    public static bool MuteMusic() { return MuteMusic(!_musicMuted); }
    public static bool MuteMusic(bool toggle) { _musicMuted = toggle; Debug.Log("Sound: music " + (toggle ? "muted" : "on")); return _musicMuted; }
    public static bool MuteSFX() { return MuteSFX(!_sfxMuted); }
    public static bool MuteSFX(bool toggle) { _sfxMuted = toggle; Debug.Log("Sound: sfx " + (toggle ? "muted" : "on")); return _sfxMuted; }
}

/*
 * Adapts SoundManager to IAudio, forwarding each mute query and command. The overall and SFX mute
 * calls also set NGUITools.soundVolume to 0 when muted and 1 otherwise, so NGUI sounds follow;
 * music mute leaves that volume alone.
 */
using UnityEngine;

using Pi;

public class SMPAudioAdapter : IAudio
{
    #region IAudio methods

    public bool IsMusicMuted
    {
        get { return SoundManager.IsMusicMuted(); }
    }

    public bool IsMuted
    {
        get { return SoundManager.IsMuted(); }
    }

    public bool IsSFXMuted
    {
        get { return SoundManager.IsSFXMuted(); }
    }

    public bool Mute()
    {
        var isMuted = SoundManager.Mute();
        NGUITools.soundVolume = isMuted ? 0f : 1f;

        return isMuted;
    }

    public bool Mute(bool toggle)
    {
        // Toggle overloads set the volume from the argument before calling SoundManager; the
        // no-argument ones use the state SoundManager returns.
        NGUITools.soundVolume = toggle ? 0f : 1f;

        return SoundManager.Mute(toggle);
    }

    public bool MuteMusic()
    {
        return SoundManager.MuteMusic();
    }

    public bool MuteMusic(bool toggle)
    {
        return SoundManager.MuteMusic(toggle);
    }

    public bool MuteSFX()
    {
        var isMuted = SoundManager.MuteSFX();
        NGUITools.soundVolume = isMuted ? 0f : 1f;

        return isMuted;
    }

    public bool MuteSFX(bool toggle)
    {
        NGUITools.soundVolume = toggle ? 0f : 1f;

        return SoundManager.MuteSFX(toggle);
    }

    #endregion
}

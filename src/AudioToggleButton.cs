/*
 * Shows one of two sprites for the mute state of sound effects, music or all audio, chosen by
 * AudioType, and changes that state through G.Audio when Toggle is called. Update polls the audio
 * service every frame and swaps the sprites only when the polled value differs from _isMuted, so
 * mute changes made elsewhere also show on this button.
 */
using UnityEngine;
using Pi;

public class AudioToggleButton : MonoBehaviour {
    public SoundButtonType AudioType;
    public GameObject OnSprite;
    public GameObject OffSprite;
    
    private bool _isMuted; // for performance issues
    
    private void Start() {
        _isMuted = IsMuted();
        Refresh();
    }

    private void Update() {
        bool isMuted = IsMuted();
        if (isMuted != _isMuted) {
            _isMuted = isMuted;
            Refresh();
        }
    }

    private void Refresh() {
        if (_isMuted) {
            OnSprite.SetActive(false);
            OffSprite.SetActive(true);
        } else {
            OnSprite.SetActive(true);
            OffSprite.SetActive(false);
        }
    }

    /// <summary>
    /// Calls the mute method for the chosen channel, then reads the state back instead of inverting
    /// the cached flag, so the sprites follow whatever that call did; Both goes to Mute.
    /// </summary>
    public void Toggle() {
        if (AudioType == SoundButtonType.SFX) G.Audio.MuteSFX();
        else if (AudioType == SoundButtonType.Music) G.Audio.MuteMusic();
        else G.Audio.Mute();
        _isMuted = IsMuted();
        Refresh();
    }

    private bool IsMuted() {
        if (AudioType == SoundButtonType.SFX) return G.Audio.IsSFXMuted;
        if (AudioType == SoundButtonType.Music) return G.Audio.IsMusicMuted;
        return G.Audio.IsMuted;
    }

    public enum SoundButtonType {
        SFX, Music, Both
    }
}

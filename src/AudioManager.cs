/*
 * Central sound service reached through the static instance. It holds inspector-assigned clips,
 * plays music on the single bgm source, and spawns a SoundObject clone for each effect. The mute
 * flags live in Data.GameData. SetSfx and Setbgm store them and raise events, so effects already
 * playing pick up the new setting.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last AudioManager to wake is the one used. SoundObject.Start reads
    /// it.
    /// </summary>
    public static AudioManager instance;

    public AudioClip menuMusic;
    public AudioClip baseMusic;
    public AudioClip gameMusicNormal;
    public AudioClip gameMusicPanic;
    public AudioClip rainSfx;

    public AudioSource bgm;

    //sounds
    public AudioClip heliRotor;
    public AudioClip explodeDistant;
    public AudioClip explodeSound;
    public AudioClip missileAlert;
    public AudioClip missileLaunch;
    public AudioClip carEngine;
    public AudioClip carHorn;
    public AudioClip taskCollect;
    public AudioClip taskCollectInvalid;
    public AudioClip taskCompleted;
    public AudioClip breakingNews;
    public AudioClip boomboxMusic;
    public AudioClip powerupShuffled;
    public AudioClip powerupShuffleCompleted;
    public AudioClip powerupActivated;
    public AudioClip fireworkActivated;
    public AudioClip fireworkExploded;

    public AudioClip[] zombieAttacks;
    public AudioClip[] falls;

    public AudioClip jump;
    public AudioClip coin;
    public AudioClip cashRegister;
    public AudioClip doorKick;
    public AudioClip doorSlam;
    public AudioClip dogBark;
    public AudioClip dogPant;

    [SerializeField]
    AudioClip buttonSfx;

    /// <summary>
    /// Prefab cloned for every effect. The clone's own Start plays the clip and destroys itself if
    /// the clip does not loop.
    /// </summary>
    public SoundObject audioSource;

    public UnityEngine.Events.UnityEvent sfxMuteEvent = new UnityEngine.Events.UnityEvent();
    public UnityEngine.Events.UnityEvent bgmMuteEvent = new UnityEngine.Events.UnityEvent();

    void Awake()
    {
        instance = this;
    }

    public void playButtonPressAudio()
    {
        playSfx2D(buttonSfx, transform);
    }

    /// <summary>
    /// Returns null for a null clip. Otherwise it clones the prefab, sets spatialBlend to 0 so
    /// position has no effect, and copies the current sfx mute.
    /// </summary>
    public SoundObject playSfx2D(AudioClip clip, Transform parent)
    {
        if (clip == null) return null;

        var sound = Instantiate(audioSource);
        sound.clip = clip;
        sound.source.spatialBlend = 0;
        sound.source.mute = Data.GameData.sfxMute;
        sound.transform.SetParent(parent);

        return sound;
    }

    public SoundObject playSfx3D(AudioClip clip, Vector3 pos, Transform parent)
    {
        if (clip == null) return null;

        var sound = Instantiate(audioSource,pos,Quaternion.identity);
        sound.clip = clip;
        // spatialBlend 1 makes the sound fully 3D, so its volume and panning depend on pos
        // relative to the listener.
        sound.source.spatialBlend = 1;
        sound.source.mute = Data.GameData.sfxMute;
        sound.transform.SetParent(parent);

        return sound;
    }

    public void playBgm(AudioClip clip)
    {
        if (clip == null) return;

        // Asking for the clip already assigned does nothing, so the track does not restart.
        if (bgm.clip != clip)
        {
            bgm.clip = clip;
            bgm.pitch = 1;
            bgm.mute = Data.GameData.bgmMute;
            bgm.Play();
        }
    }

    public void SetSfx(bool isSfxMuted)
    {
        Data.GameData.sfxMute = isSfxMuted;
        sfxMuteEvent.Invoke();
    }

    public void Setbgm(bool isBgmMute)
    {
        Data.GameData.bgmMute = isBgmMute;
        bgm.mute = Data.GameData.bgmMute;
        bgmMuteEvent.Invoke();
    }
}

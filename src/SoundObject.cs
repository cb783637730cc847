/*
 * Plays one effect clip on its own object at a pitch matching Time.timeScale. It follows sfx mute
 * changes through AudioManager's event and removes itself after a non-looping clip ends.
 */
using UnityEngine;

public class SoundObject : MonoBehaviour
{
    public AudioClip clip;
    public AudioSource source;

    void Start()
    {
        source.clip = clip;
        source.pitch = Time.timeScale;
        AudioManager.instance.sfxMuteEvent.AddListener(muteUpdated);
        source.Play();

        if (!source.loop)
        {
            Destroy(this.gameObject, clip.length);
        }
    }

    private void OnDestroy()
    {
        AudioManager.instance.sfxMuteEvent.RemoveListener(muteUpdated);
    }

    void muteUpdated()
    {
        source.mute = Data.GameData.sfxMute;
    }
}

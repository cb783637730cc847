/*
 * Inspector-created asset that groups one character's voice clips and optional custom music under
 * an id string.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "SoundPack", menuName = "Sound Pack")]
public class SoundPack : ScriptableObject
{
    public string id;
    public AudioClip[] JumpAudios;
    public AudioClip ScaredAudio;
    public AudioClip[] HurtAudios;
    public AudioClip[] CelebrateAudios;
    public AudioClip Death;
    public AudioClip CustomPanicBgm;
    public AudioClip CustomNormalBgm;
}

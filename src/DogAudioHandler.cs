/*
 * Plays the dog's bark or pant sound in 3D at this object's position, attached to its transform;
 * any other action name plays nothing.
 */
using UnityEngine;

class DogAudioHandler : MonoBehaviour
{
    void DogAction(string action)
    {
        switch(action)
        {
            case "Bark":
            AudioManager.instance.playSfx3D(AudioManager.instance.dogBark, transform.position, transform);
            break;
            case "Pant":
            AudioManager.instance.playSfx3D(AudioManager.instance.dogPant, transform.position, transform);
            break;
        }
    }
}

/*
 * Forwards every collision this collider receives to the puppet, tagged with the configured body
 * part.
 */
using UnityEngine;
using Game;

public class CharDispatchCollision : MonoBehaviour
{
    [SerializeField]
    private PuppetBase puppet;
    [SerializeField]
    private BodyPartID bodyPart;

	void Start ()
    {
        
	}

    void OnCollisionEnter(Collision collision)
    {
        puppet.collisionRegister(collision, bodyPart);
    }
}

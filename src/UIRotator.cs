/*
 * Spins the object about its local z axis at speed degrees per second.
 */
using UnityEngine;

internal class UIRotator : MonoBehaviour {

	Vector3 rotateSpeed;
	[SerializeField]
	float speed = 30f;

	void Start () {
		rotateSpeed = Vector3.forward * speed;
	}
	
	void Update () {
		transform.Rotate(rotateSpeed * Time.deltaTime);
	}
}

/*
 * Scales the object on start to width by length, five world units per step, with height 1.
 */
using UnityEngine;

public class GroundBorder : MonoBehaviour {
	[Range(1, 1000)]
	[SerializeField]
	private int width;

	[Range(1, 1000)]
	[SerializeField]
	private int length;

	private void Start () {
		transform.localScale = new Vector3 (width * 5, 1, length * 5);
	}

	private void Update () {
		
	}
}

/*
 * A mine whose switch button moves between raised and lowered every second. Explode marks the mine
 * as exploded, spawns an explosion effect and a 3D sound at its position, and destroys the object.
 */
using UnityEngine;

public class Mine : MonoBehaviour {
    private const float delay = 1f;

    [SerializeField]
    private GameObject switchButton;

    private float timer;

    public bool IsExploded;

    private bool isOn = true;

    public void Update() {
        if (timer <= 0f) {
            // The timer starts at 0, so on the first frame isOn flips from true to false and the
            // button drops by 0.1.
            isOn = !isOn;
            if (isOn) {
                switchButton.transform.localPosition = Vector3.zero;
            } else {
                switchButton.transform.localPosition = Vector3.down * 0.1f;
            }

            timer = delay;
        } else {
            timer -= Time.deltaTime;
        }
    }

    public void Explode() {
        IsExploded = true;

        GameManager.instance.addEffect(GameManager.instance.sourceExplodeEffect, transform.position);
        AudioManager.instance.playSfx3D(AudioManager.instance.explodeSound, transform.position, GameManager.instance.temp);
        Destroy(gameObject);
    }
}

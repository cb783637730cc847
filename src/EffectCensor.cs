/*
 * Keeps this object two units out from its parent on the camera side, facing the camera: each
 * frame using the game camera's view direction, and when a capture is triggered using the
 * screenshot camera's position.
 */
using UnityEngine;

class EffectCensor : ExtraEffectBase
{
    public override void triggerOnCaptureScreen()
    {
        Vector3 direction = ScreenshotCamera.instance.transform.position - transform.parent.position;
        transform.position = transform.parent.position + direction.normalized * 2f;
        transform.rotation = Quaternion.LookRotation(direction);
        base.triggerOnCaptureScreen();
    }

    private void Update()
    {
        transform.position = transform.parent.position - GameCamera.instance.transform.forward * 2f;
        transform.rotation = Quaternion.LookRotation(-GameCamera.instance.transform.forward);
    }
}

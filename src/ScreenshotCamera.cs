/*
 * An off-screen capture camera: Start registers it as the instance, gives it a 512x512 render
 * texture and deactivates it. capture places and aims it; at the end of that frame it notifies the
 * active human, renders, copies the pixels into a new RGB texture, passes it to ImageReady and
 * deactivates again.
 */
using UnityEngine;
using System.Collections;
using System;

public class ScreenshotCamera : MonoBehaviour 
{

	public static ScreenshotCamera instance;

	[SerializeField]
	private Camera cam;
	private RenderTexture renderTexture;

	public Action<Texture2D> ImageReady;

	private void Start()
	{
		instance = this;
		renderTexture = new RenderTexture(512, 512, 16);
		cam.targetTexture = renderTexture;
		gameObject.SetActive(false);
	}

	public void capture(Vector3 pos, Vector3 lookTarget)
	{
		gameObject.SetActive(true);

		transform.position = pos;
		transform.LookAt(lookTarget);

		StartCoroutine(cameraRenderTexture());
	}

	IEnumerator cameraRenderTexture()
	{
		yield return new WaitForEndOfFrame();

		HumanBase.activeHuman.onCaptureCamera();

		cam.Render();
		RenderTexture.active = renderTexture;
		Texture2D texture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
		texture.Apply();

		ImageReady.Invoke(texture);

		RenderTexture.active = null;
		gameObject.SetActive(false);


	}
}

/*
 * Switches the sky between three looks by shifting the material's horizontal texture offset and
 * showing the matching decoration group. Both groups are hidden first, so Afternoon shows neither
 * of them.
 */
using UnityEngine;

namespace Map
{
	public class SkyDome : MonoBehaviour {
		[SerializeField]
		private Material material;
		[SerializeField]
		private GameObject nightObjects;
		[SerializeField]
		private GameObject dayObjects;

		public void SetupSkybox(SkyBoxMode mode)
		{
			dayObjects.SetActive(false);
			nightObjects.SetActive(false);
			switch (mode)
			{
				case SkyBoxMode.Day:
					dayObjects.SetActive(true);
					material.mainTextureOffset = Vector2.zero;
					break;
				case SkyBoxMode.AfterNoon:
					material.mainTextureOffset = Vector2.right * 0.25f;
					break;
				case SkyBoxMode.Night:
					nightObjects.SetActive(true);
					material.mainTextureOffset = Vector2.right * 0.6f;
					break;
			}
		}
	}
}

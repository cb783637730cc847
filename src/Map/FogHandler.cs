/*
 * Keeps a fog plane under the active human at its starting height. Its texture scrolls with the
 * human's position plus a slow drift that grows over time.
 */
using UnityEngine;

namespace Map
{
	internal class FogHandler : MonoBehaviour
	{
		[SerializeField]
		private Material fogMaterial;

		private float height;

		private Vector2 offset;

		private float fogShift;

		private float div = -0.014285714f;

		private void Start()
		{
			height = base.transform.position.y;
			offset = Vector2.zero;
		}

		private void Update()
		{
			if (!(HumanBase.activeHuman == null))
			{
				Vector3 position = HumanBase.activeHuman.transform.position;
				position.y = height;
				base.transform.position = position;
				// div equals -1/70, so 70 world units of movement scroll the texture by one full
				// repeat; world z drives the x offset and world x drives the y offset.
				offset.x = position.z * div;
				offset.y = position.x * div + fogShift;
				// Dropping the integer part keeps the offset within (-1, 1), for example -2.3
				// becomes -0.3, so the value stays small while the tiled texture looks the same.
				offset.x -= (int)offset.x;
				offset.y -= (int)offset.y;
				fogMaterial.mainTextureOffset = offset;
				fogShift += Time.deltaTime * 0.025f;
			}
		}
	}
}

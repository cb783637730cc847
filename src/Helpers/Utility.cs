using UnityEngine;

namespace Helpers
{
	public class Utility 
	{
		public Utility()
		{}

		/// Returns random rotation pointing into random horizontal direction
		public static Quaternion RandomRotationY()
		{
			// Zeroing y keeps the facing direction horizontal.
			Vector3 direction = Random.insideUnitSphere;
			direction.y = 0f;
			return Quaternion.LookRotation(direction);
		}

		/// Give random position
		public static Vector3 GetRandomPointOutsideCamera()
		{
			// Picks one of four sides relative to GameInput.RotationShift around the origin. On
			// the chosen axis the point sits 18 to 23 units out to the side, or 40 to 45 ahead or
			// behind; on the other axis it is uniform within plus or minus that axis' distance.
			Vector3 position = Vector3.zero;

			float pX = GameSettings.SpawnDistanceX + Random.value * 5.0f;
			float pY = GameSettings.SpawnDistanceY + Random.value * 5.0f;

			if (Random.value < 0.5f) 
			{
				position = position + GameInput.RotationShift.forward * Random.Range(-pY, pY);
				if (Random.value < 0.5f) 
				{
					position = position + GameInput.RotationShift.right * pX;
				} 
				else 
				{
					position = position - GameInput.RotationShift.right * pX;
				}
			} 
			else 
			{
				position = position + GameInput.RotationShift.right * Random.Range(-pX, pX);
				if (Random.value < 0.5f) 
				{
					position = position + GameInput.RotationShift.forward * pY;
				} 
				else 
				{
					position = position - GameInput.RotationShift.forward * pY;
				}
			}

			return position;
		}

		public static void UpdateQualitySetting()
		{
			// bestGraphics selects index 0, otherwise 1; the level is set only when it differs.
			int index = Data.GameData.bestGraphics ? GameSettings.NORMAL_GRAPHICS_INDEX : GameSettings.FAST_GRAPHICS_INDEX;

			if(QualitySettings.GetQualityLevel() != index)
			{
				QualitySettings.SetQualityLevel(index);
			}
		}
	}


}

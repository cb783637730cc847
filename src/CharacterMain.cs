/*
 * At start, applies the active skin's looks, stats and scale; without an active skin nothing
 * changes.
 */
using UnityEngine;

public class CharacterMain : MonoBehaviour
{
	public HumanBase humanBase;

	[SerializeField]
	public Skeleton skeleton;

	void Start()
	{
		if (Main.activeSkin != null)
		{
			skeleton.updateLooks(Main.activeSkin, true);
			humanBase.updateStats(Main.activeSkin);
            transform.localScale = Vector3.one * Main.activeSkin.characterScale;
		}
	}
}

/*
 * A character rig that applies a look: it swaps materials and spawns accessory extras from the
 * look data and the active season, attaching each to this rig. Spawned extras are kept in a list
 * so the next look or Dispose can destroy them, and so scare, fall and capture events reach each
 * one. getAttach maps attach point names to assigned bones, and mirrorPose copies local bone poses
 * from another skeleton.
 */
using UnityEngine;
using System.Collections.Generic;

public class Skeleton : MonoBehaviour
{
	public enum AttachPoints
	{
		Head,
		RightHand,
		LeftHand,
		Back,
		LeftHips,
		RightHips,
		LeftFoot,
		RightFoot,
		Hips
	}

	public Animator animator;
	public SkinnedMeshRenderer skinnedRenderer;

	[SerializeField]
	private Transform headTransform;

	[SerializeField]
	private Transform leftHandTransform;

	[SerializeField]
	private Transform rightHandTransform;

	[SerializeField]
	private Transform backTransform;

	[SerializeField]
	private Transform leftHipsTransform;

	[SerializeField]
	private Transform rightHipsTransform;

	[SerializeField]
	private Transform leftFootTransform;

	[SerializeField]
	private Transform rightFootTransform;

	[SerializeField]
	private Transform hipsTransform;

	[SerializeField]
	private Transform[] bodyPartTransforms;

	public HumanBaseData activeLookData;

	private List<HumanBaseExtra> extras = new List<HumanBaseExtra>();

	public void updateLooks(HumanBaseData lookData, bool InGame = false)
	{
		if (lookData != null)
		{
			activeLookData = lookData;
			// Materials are replaced only when the look supplies its own; otherwise the current
			// ones stay.
			if (lookData.customMaterials != null)
			{
				skinnedRenderer.materials = activeLookData.customMaterials;
			}

			// Old extras are destroyed first so reapplying a look does not stack duplicates.
			clearExtras();
			for (int i = 0; i < activeLookData.extras.Length; i++)
			{
				HumanBaseExtra extra = activeLookData.extras[i];
				// Same as skipping in-game-only extras when not in game; all others spawn in both
				// contexts.
				if (!extra.SpawnInGameOnly || (extra.SpawnInGameOnly && InGame))
				{
					HumanBaseExtra addedExtra = Instantiate(extra);
					addedExtra.attach(this, InGame);
					extras.Add(addedExtra);
				}

			}

			if (Main.instance.activeSeason != null)
			{
				for (int i = 0; i < Main.instance.activeSeason.CustomExtraParts.Length; i++)
				{
					Data.CustomExtraPart customPart = Main.instance.activeSeason.CustomExtraParts[i];
					// If this character is in Exclusion list then dont apply the accessories 
					if (!customPart.IsExcluded(lookData.characterID))
					{
						ResourceHumanBaseExtra partResource = customPart.CustomPart;
						// A season part is skipped when its resource or loaded object is missing.
						if (partResource != null && partResource.Get() != null)
						{
							HumanBaseExtra addedExtra = Instantiate(partResource.Get());
							addedExtra.attach(this, InGame);
							extras.Add(addedExtra);
						}
					}
				}
			}
		}
	}

	public void Dispose()
	{
		clearExtras();
	}

	public void mirrorPose(Skeleton target)
	{
		// Copies by index, so both arrays must list bones in the same order and the target's must
		// be at least as long.
		for (int i = 0; i < bodyPartTransforms.Length; i++)
		{
			Transform my = bodyPartTransforms[i];
			Transform other = target.bodyPartTransforms[i];
			my.localPosition = other.localPosition;
			my.localRotation = other.localRotation;
		}
	}

	private void clearExtras()
	{
		for (int i = 0; i < extras.Count; i++)
		{
			// Entries destroyed elsewhere compare equal to null in Unity and are skipped.
			if (extras[i] != null)
				Destroy(extras[i].gameObject);
		}
		extras.Clear();
	}

	private void clearExtras(Transform t)
	{
		int amToRemove = t.childCount;
		if (amToRemove > 0)
		{
			amToRemove--;
			Transform child = t.GetChild(amToRemove);
			var extra = child.GetComponent<HumanBaseExtra>();
			if (extra != null)
			{
				Destroy(t.GetChild(amToRemove).gameObject);
			}
		}
	}

	public void OnScared()
	{
		// Scare events reach extras only during play.
		if (GameManager.instance.ingame && extras.Count > 0)
		{
			for (int i = 0; i < extras.Count; i++)
			{
				var extra = extras[i];
				// Destroyed extras are pruned mid-walk; stepping i back stops a skip, since
				// removing index 1 moves the old index 2 into slot 1, which is visited next.
				if (extra == null)
				{
					extras.RemoveAt(i);
					i--;
					continue;
				}
				extra.onScaredTrigger();
			}
		}
	}

	public void OnFall()
	{
		if (extras.Count > 0)
		{
			for (int i = 0; i < extras.Count; i++)
			{
				var extra = extras[i];
				if (extra == null)
				{
					extras.RemoveAt(i);
					i--;
					continue;
				}
				extra.onFallTrigger();
			}
		}
	}

	public void OnCaptureCamera()
	{
		if (extras.Count > 0)
		{
			for (int i = 0; i < extras.Count; i++)
			{
				var extra = extras[i];
				if (extra == null)
				{
					extras.RemoveAt(i);
					i--;
					continue;
				}
				extra.onCaptureTrigger();
			}
		}
	}

	public Transform getAttach(AttachPoints attach)
	{
		switch (attach)
		{
			case AttachPoints.Head:
				return headTransform;
			case AttachPoints.LeftHand:
				return leftHandTransform;
			case AttachPoints.RightHand:
				return rightHandTransform;
			case AttachPoints.Back:
				return backTransform;
			case AttachPoints.LeftHips:
				return leftHipsTransform;
			case AttachPoints.RightHips:
				return rightHipsTransform;
			case AttachPoints.LeftFoot:
				return leftFootTransform;
			case AttachPoints.RightFoot:
				return rightFootTransform;
			case AttachPoints.Hips:
				return hipsTransform;
		}
		// Unmatched values fall back to the skeleton's own transform.
		return transform;
	}
}

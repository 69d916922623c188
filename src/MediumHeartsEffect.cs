/*
 * Spawn loads the prefab through the PrefabManager, instantiates it at the given position and
 * rotation and returns its component; fading and tracking come from BaseBubbleEffect.
 */
using System;
using UnityEngine;

public class MediumHeartsEffect : BaseBubbleEffect
{
	public static MediumHeartsEffect Spawn(Vector3 position, Quaternion rotation)
	{
		GameObject original = Toolbox.FindRequiredComponent<PrefabManager>().LoadPrefab("MediumHeartsEffect");
		GameObject gameObject = UnityEngine.Object.Instantiate(original, position, rotation) as GameObject;
		return gameObject.GetComponent<MediumHeartsEffect>();
	}
}

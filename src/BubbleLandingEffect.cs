/*
 * Spawn loads the prefab through the PrefabManager, instantiates it at the given position and
 * rotation and returns its component; the base class plays and destroys it.
 */
using System;
using UnityEngine;

public class BubbleLandingEffect : BaseDeathEffect
{
	public static BubbleLandingEffect Spawn(Vector3 position, Quaternion rotation)
	{
		GameObject original = Toolbox.FindRequiredComponent<PrefabManager>().LoadPrefab("BubblePlayerLandEffect");
		GameObject gameObject = UnityEngine.Object.Instantiate(original, position, rotation) as GameObject;
		return gameObject.GetComponent<BubbleLandingEffect>();
	}
}

/*
 * Spawn loads the prefab through the PrefabManager and instantiates it shifted by zAxis along z,
 * so (1, 2, 0) becomes (1, 2, -0.5); the base class plays and destroys it.
 */
using System;
using UnityEngine;

public class PowderLandingEffect : BaseDeathEffect
{
	private static float zAxis = -0.5f;

	public static BubbleLandingEffect Spawn(Vector3 position, Quaternion rotation)
	{
		GameObject original = Toolbox.FindRequiredComponent<PrefabManager>().LoadPrefab("PowderPlayerLandEffect");
		GameObject gameObject = UnityEngine.Object.Instantiate(original, new Vector3(position.x, position.y, position.z + PowderLandingEffect.zAxis), rotation) as GameObject;
		return gameObject.GetComponent<BubbleLandingEffect>();
	}
}

/*
 * Spawn loads the prefab from Resources on first use and keeps it in a static field for later
 * spawns; the base class plays and then destroys each instance.
 */
using System;
using UnityEngine;

public class FemaleGermDeathEffect : BaseDeathEffect
{
	private static GameObject prefab;

	public static FemaleGermDeathEffect Spawn(Vector3 position, Quaternion rotation)
	{
		if (FemaleGermDeathEffect.prefab == null)
		{
			FemaleGermDeathEffect.prefab = Resources.Load<GameObject>("FemaleGermDeathEffect");
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(FemaleGermDeathEffect.prefab, position, rotation) as GameObject;
		return gameObject.GetComponent<FemaleGermDeathEffect>();
	}
}

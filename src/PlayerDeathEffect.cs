/*
 * Spawn loads the prefab from Resources on first use and keeps it in a static field for later
 * spawns; the base class plays and then destroys each instance.
 */
using System;
using UnityEngine;

public class PlayerDeathEffect : BaseDeathEffect
{
	private static GameObject prefab;

	public static PlayerDeathEffect Spawn(Vector3 position, Quaternion rotation)
	{
		if (PlayerDeathEffect.prefab == null)
		{
			PlayerDeathEffect.prefab = Resources.Load<GameObject>("PlayerDeathEffect");
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(PlayerDeathEffect.prefab, position, rotation) as GameObject;
		return gameObject.GetComponent<PlayerDeathEffect>();
	}
}

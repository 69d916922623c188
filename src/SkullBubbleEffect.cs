/*
 * Spawn loads the prefab through the PrefabManager, instantiates it at the prefab's placement and
 * returns the component; Track sets where it appears.
 */
using System;
using UnityEngine;

public class SkullBubbleEffect : BaseBubbleEffect
{
	public static SkullBubbleEffect Spawn()
	{
		GameObject original = Toolbox.FindRequiredComponent<PrefabManager>().LoadPrefab("SkullBubbleEffect");
		GameObject gameObject = UnityEngine.Object.Instantiate(original);
		return gameObject.GetComponent<SkullBubbleEffect>();
	}
}

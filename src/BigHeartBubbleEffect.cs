/*
 * Spawn loads the prefab through the PrefabManager, instantiates it at the prefab's own placement
 * and returns the component; Track then sets where it appears.
 */
using System;
using UnityEngine;

public class BigHeartBubbleEffect : BaseBubbleEffect
{
	public static BigHeartBubbleEffect Spawn()
	{
		GameObject original = Toolbox.FindRequiredComponent<PrefabManager>().LoadPrefab("BigHeartBubbleEffect");
		GameObject gameObject = UnityEngine.Object.Instantiate(original);
		return gameObject.GetComponent<BigHeartBubbleEffect>();
	}
}

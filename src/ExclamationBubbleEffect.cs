/*
 * Spawn loads the prefab through the PrefabManager, instantiates it at the prefab's own placement
 * and returns the component; Track then sets where it appears.
 */
using System;
using UnityEngine;

public class ExclamationBubbleEffect : BaseBubbleEffect
{
	public static ExclamationBubbleEffect Spawn()
	{
		GameObject original = Toolbox.FindRequiredComponent<PrefabManager>().LoadPrefab("ExclamationBubbleEffect");
		GameObject gameObject = UnityEngine.Object.Instantiate(original);
		return gameObject.GetComponent<ExclamationBubbleEffect>();
	}
}

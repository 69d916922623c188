/*
 * Makes the target blink: after a random wait between 0.2 seconds and maxWinkDelay it is hidden
 * for 0.2 seconds, shown again, and the coroutine starts a fresh copy of itself, repeating
 * indefinitely.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameObjectOnOff : MonoBehaviour
{
	public GameObject target;

	[Range(0.2f, 2f)]
	public float maxWinkDelay;

	private void Start()
	{
		base.StartCoroutine(this.waitForWink());
	}

	private void Update()
	{
	}

	private IEnumerator waitForWink()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, this.maxWinkDelay));
		this.target.SetActive(false);
		yield return new WaitForSeconds(0.2f);
		this.target.SetActive(true);
		base.StartCoroutine(this.waitForWink());
	}
}

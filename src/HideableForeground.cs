/*
 * Fades the child skinned meshes' materials out while a player is in the trigger and back in on
 * exit. Entering or leaving stops the running fade and starts the other from the current
 * deltaAlpha, which AdjustAlpha writes to each material.
 */
using System;
using System.Collections;
using UnityEngine;

public class HideableForeground : MonoBehaviour
{
	private Material[] materials;

	[Range(0.01f, 0.6f)]
	public float disappearanceSpeed = 0.03f;

	private float deltaAlpha = 1f;

	private void Start()
	{
		SkinnedMeshRenderer[] renderers = base.GetComponentsInChildren<SkinnedMeshRenderer>();
		this.materials = new Material[renderers.Length];
		for (int i = 0; i < renderers.Length; i++)
		{
			this.materials[i] = renderers[i].material;
		}
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.GetComponent<Player>() != null)
		{
			base.StopAllCoroutines();
			base.StartCoroutine(this.FadeAway());
		}
	}

	private void OnTriggerExit2D(Collider2D col)
	{
		if (col.GetComponent<Player>() != null)
		{
			base.StopAllCoroutines();
			base.StartCoroutine(this.FadeIn());
		}
	}

	/// <summary>
	/// Each step waits disappearanceSpeed seconds and moves by the same amount, so a full sweep
	/// from 1 to -1 takes roughly two seconds at any speed; at 0.03 that is 67 steps.
	/// </summary>
	private IEnumerator FadeAway()
	{
		yield return new WaitForSeconds(this.disappearanceSpeed);
		if (this.deltaAlpha > -1f)
		{
			this.deltaAlpha -= this.disappearanceSpeed;
			base.StartCoroutine(this.FadeAway());
			this.AdjustAlpha();
		}
		else
		{
			this.deltaAlpha = -1f;
		}
	}

	private IEnumerator FadeIn()
	{
		yield return new WaitForSeconds(this.disappearanceSpeed);
		if (this.deltaAlpha < 1f)
		{
			this.deltaAlpha += this.disappearanceSpeed;
			base.StartCoroutine(this.FadeIn());
			this.AdjustAlpha();
		}
		else
		{
			this.deltaAlpha = 1f;
		}
	}

	private void AdjustAlpha()
	{
		foreach (Material material in this.materials)
		{
			// The shader receives the negated value, so _Alpha climbs from -1 toward 1 during
			// FadeAway.
			material.SetFloat("_Alpha", this.deltaAlpha * -1f);
		}
	}
}

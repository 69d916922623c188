/*
 * Plays the particle system on Start and destroys its own object after the particles' start
 * lifetime plus 0.1 seconds, so a 2 second lifetime means removal after 2.1 seconds.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public abstract class BaseDeathEffect : MonoBehaviour
{
	private float duration;

	private ParticleSystem ps;

	private void Awake()
	{
		this.ps = base.GetComponent<ParticleSystem>();
		this.duration = 0.1f + this.ps.startLifetime;
	}

	private void Start()
	{
		this.ps.Play();
		base.StartCoroutine(this.DestroyAfterWaitCoroutine());
	}

	private IEnumerator DestroyAfterWaitCoroutine()
	{
		yield return new WaitForSeconds(this.duration);
		UnityEngine.Object.Destroy(base.gameObject);
	}
}

/*
 * Plays the assigned particle system once, when the component starts.
 */
using UnityEngine;

[RequireComponent(typeof(Player))]
public class DirtyThingsEffect : MonoBehaviour
{
	public ParticleSystem particleSystem;

	private void Start()
	{
		this.particleSystem.Play();
	}
}

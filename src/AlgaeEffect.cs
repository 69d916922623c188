/*
 * Plays every particle system in the assigned array once, when the component starts.
 */
using UnityEngine;

[RequireComponent(typeof(Player))]
public class AlgaeEffect : MonoBehaviour
{
	public ParticleSystem[] particleSystem;

	private void Start()
	{
		for (int i = 0; i < this.particleSystem.Length; i++)
		{
			this.particleSystem[i].Play();
		}
	}
}

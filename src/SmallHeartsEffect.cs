/*
 * Switches heart emission by changing the particle cap instead of stopping the system. Awake saves
 * the inspector cap, Start lowers the cap and plays, and StartParticleSystem restores the saved
 * cap.
 */
using UnityEngine;

public class SmallHeartsEffect : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem hearts;

	private int maxParticlesOn;

	private int maxParticlesOff;

	public bool isPlaying { get; private set; }

	private void Awake()
	{
		this.isPlaying = false;
		this.maxParticlesOn = this.hearts.maxParticles;
	}

	private void Start()
	{
		this.StopParticleSystem();
		this.hearts.Play();
	}

	public void StartParticleSystem()
	{
		this.isPlaying = true;
		this.hearts.maxParticles = this.maxParticlesOn;
	}

	public void StopParticleSystem()
	{
		this.isPlaying = false;
		// With maxParticlesOff at its default of zero, no particles can exist while stopped.
		this.hearts.maxParticles = this.maxParticlesOff;
	}
}

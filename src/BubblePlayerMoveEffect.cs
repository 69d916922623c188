/*
 * Plays the particle system and ties its emission rate to the player's rigidbody speed each frame.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Player))]
public class BubblePlayerMoveEffect : MonoBehaviour
{
	public ParticleSystem particleSystem;

	private Player player;

	[Range(0f, 7f)]
	public float bubbleAmount = 2f;

	private void Awake()
	{
		this.player = base.GetComponent<Player>();
	}

	private void Start()
	{
		this.particleSystem.Play();
	}

	private void Update()
	{
		// Speed is floored first: 3.7 units per second with bubbleAmount 2 gives 6, and any speed
		// under 1 gives 0.
		this.particleSystem.emissionRate = Mathf.Floor(this.player.rb.velocity.magnitude) * this.bubbleAmount;
	}
}

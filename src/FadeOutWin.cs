/*
 * Shrinks each player entering the trigger until it is nearly gone, then hides it and triggers the
 * win zone. OnTriggerEnter2D lists the player and switches fading on, and Update shrinks every
 * listed player each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FadeOutWin : MonoBehaviour
{
	[Range(0f, 10f)]
	public float speedFadeOut;

	private bool fadeOut;

	private List<Player> players;

	private void Start()
	{
		this.players = new List<Player>();
	}

	private void Update()
	{
		if (this.fadeOut)
		{
			for (int i = 0; i < this.players.Count; i++)
			{
				this.fadeOutPlayer(this.players[i]);
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!other.isTrigger)
		{
			Player player = other.gameObject.GetComponent<Player>();
			if (player)
			{
				this.players.Add(player);
				this.fadeOut = true;
			}
		}
	}

	private void fadeOutPlayer(Player player)
	{
		float scaleX = player.gameObject.transform.localScale.x;
		// Each frame x and y lose the fraction deltaTime × speedFadeOut, so speed 2 at 0.02
		// seconds per frame multiplies the scale by 0.96.
		scaleX -= player.gameObject.transform.localScale.x * Time.deltaTime * this.speedFadeOut;
		float scaleY = player.gameObject.transform.localScale.y;
		scaleY -= player.gameObject.transform.localScale.y * Time.deltaTime * this.speedFadeOut;
		player.gameObject.transform.localScale = new Vector3(scaleX, scaleY, player.gameObject.transform.localScale.z);
		// Only x is tested; below 0.1 the player leaves the list, the camera drops it if there is
		// one, it is deactivated, and the WinZone two parents up is triggered.
		if (scaleX < 0.1f)
		{
			this.players.Remove(player);
			AdvancedCamera advancedCamera = Toolbox.FindComponent<AdvancedCamera>();
			if (advancedCamera)
			{
				advancedCamera.OnPlayerDestroyed(player);
			}
			player.gameObject.SetActive(false);
			base.transform.parent.parent.GetComponent<WinZone>().Trigger();
		}
	}
}

/*
 * Swaps the mouth material's main texture to match a mood value, using one assigned texture for
 * each mood.
 */
using UnityEngine;

public class PlayerMoodHandler : MonoBehaviour {

	public Renderer mouthRenderer;

	private Material mouthMat;
	private string textureID = "_MainTex";

	public Texture idleTexture;
	public Texture happyTexture;
	public Texture kissRightTexture;
	public Texture kissLeftTexture;
	public Texture scaredTexture;
	public Texture tiredTexture;

	private PlayerMood playerMood = PlayerMood.Idle;

	/// <summary>
	/// Reading renderer.material gives this renderer its own material instance, so texture swaps
	/// change only this mouth.
	/// </summary>
	private void Awake() {
		mouthMat = mouthRenderer.material;
	}

	public void SetMood(PlayerMood newMood) {
		playerMood = newMood;
		// Starting from the current texture means a mood with no case, such as Sad, leaves the
		// mouth unchanged.
		Texture newTexture = mouthMat.GetTexture(textureID);
		switch (playerMood) {
			case PlayerMood.Idle:
				newTexture = idleTexture;
				break;
			case PlayerMood.Happy:
				newTexture = happyTexture;
				break;
			case PlayerMood.KissRight:
				newTexture = kissRightTexture;
				break;
			case PlayerMood.KissLeft:
				newTexture = kissLeftTexture;
				break;
			case PlayerMood.Scared:
				newTexture = scaredTexture;
				break;
			case PlayerMood.Tired:
				newTexture = tiredTexture;
				break;
			default:
				break;
		}
		mouthMat.SetTexture(textureID, newTexture);
	}

	public enum PlayerMood {
		Happy,
		Idle,
		KissLeft,
		KissRight,
		Scared,
		Tired,
		Sad
	}
}

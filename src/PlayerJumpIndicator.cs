/*
 * Colours a material's jump indicator by the ratio current/max, always at full indicator strength.
 */
using UnityEngine;

public class PlayerJumpIndicator : MonoBehaviour {

	public Renderer renderer;
	public Color fullyCharged;
	public Color halfCharged;
	public Color notCharged;

	private Material mat;

	private void Awake() {
		mat = renderer.material;
	}

	/// <summary>
	/// For example, 1 of 4 gives a ratio of 0.25 and a lerp factor of 0.5, so the colour is halfway
	/// from fullyCharged to halfCharged.
	/// </summary>
	public void SetTexture(float current, float max) {
		float ratio = current / max;
		mat.SetFloat("_JumpIndicatorStrength", 1f);
		if (ratio < 0.5f) {
			mat.SetColor("_JumpIndicatorColor", Color.Lerp(fullyCharged, halfCharged, ratio * 2));
		} else {
			mat.SetColor("_JumpIndicatorColor", Color.Lerp(halfCharged, notCharged, (ratio - 0.5f) * 2));
		}
	}
}

using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	// Vortex effect, like twirl but towards the center
	[ExecuteInEditMode]
	[AddComponentMenu ("Image Effects/Displacement/Vortex")]
	public class Vortex : ImageEffectBase
	{
		public Vector2 radius = new Vector2( 0.4f, 0.4f );
		public float angle = 50;
		public Vector2 center = new Vector2( 0.5f, 0.5f );

		// Called by camera to apply image effect
		void OnRenderImage (RenderTexture source, RenderTexture destination)
		{						
			// Same call as Twirl; only the default radius (0.4 against 0.3) and the material
			// differ.
			ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
		}
	}
}

using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	// Twirl effect, like sucking into a vortex
	[ExecuteInEditMode]
	[AddComponentMenu ("Image Effects/Displacement/Twirl")]
	public class Twirl : ImageEffectBase
	{
		public Vector2 radius = new Vector2( 0.3f, 0.3f );
		public float angle = 50;
		public Vector2 center = new Vector2( 0.5f, 0.5f );

		// Called by camera to apply image effect
		void OnRenderImage (RenderTexture source, RenderTexture destination)
		{			
			// Shares RenderDistortion with Vortex; the two differ here only in the default radius
			// and in the material they pass.
			ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
		}
	}
}

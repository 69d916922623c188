// Stand-in for the Standard Assets image-effect base that src/UnityStandardAssets/ImageEffects
// derives from and calls: ImageEffectBase makes its material from its shader, and
// ImageEffects.RenderDistortion sets that material from its arguments and blits.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
        [System.NonSerialized] Material effectMaterial;

        protected Material material
        {
            get
            {
                if (effectMaterial == null)
                {
                    effectMaterial = new Material(shader);
                    effectMaterial.hideFlags = HideFlags.HideAndDontSave;
                }
                return effectMaterial;
            }
        }
    }

    public class ImageEffects
    {
        /// <summary>The angle goes in as degrees; the centre and radius in viewport units.</summary>
        public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius)
        {
            material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
            material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
            Graphics.Blit(source, destination, material);
        }
    }
}

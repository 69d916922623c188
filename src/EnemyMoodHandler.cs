/*
 * Shows the enemy's mood by swapping the main texture of its mouth material; Enemy.SetState picks
 * the mood and SetMood maps it to one of six assigned textures.
 */
using UnityEngine;

public class EnemyMoodHandler : MonoBehaviour {
    public enum EnemyMood {
        Happy, Idle, KissLeft, KissRight, Scared, Angry
    }
    public Renderer mouthRenderer;

    private Material mouthMat;

    public Texture idleTexture;
    public Texture happyTexture;
    public Texture kissRightTexture;
    public Texture kissLeftTexture;
    public Texture scaredTexture;
    public Texture angryTexture;

    private string textureID = "_MainTex";

    private EnemyMood enemyMood = EnemyMood.Idle;

    private void Awake() {
        // Renderer.material gives this renderer its own material instance, so mouth changes do not
        // affect other enemies sharing the material.
        mouthMat = mouthRenderer.material;
    }

    public void SetMood(EnemyMood newMood) {
        enemyMood = newMood;

        // The current texture stays if the mood matches no case; each listed mood replaces it with
        // its assigned texture.
        Texture tex = mouthMat.GetTexture(textureID);
        switch (enemyMood) {
            case EnemyMood.Idle: tex = idleTexture; break;
            case EnemyMood.Happy: tex = happyTexture; break;
            case EnemyMood.KissRight: tex = kissRightTexture; break;
            case EnemyMood.KissLeft: tex = kissLeftTexture; break;
            case EnemyMood.Scared: tex = scaredTexture; break;
            case EnemyMood.Angry: tex = angryTexture; break;
        }
        mouthMat.SetTexture(textureID, tex);
    }
}

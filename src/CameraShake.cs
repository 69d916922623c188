/*
 * Records the local start position and keeps shake settings, with an intensity that builds up and
 * is capped at 1.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    private void Awake()
    {
        origin = transform.localPosition;
        Destroy(this);
    }

    private void Update()
    {
    }

    private void Shake(float intensity)
    {
        // Repeated calls add up but never exceed 1: 0.6 plus 1 stays at 1.
        currentIntensity = Mathf.Min(1f, currentIntensity + intensity);
    }

    public void SmallShake()
    {
        lerpFactor = 0.5f;
        decreaseFactor = 3f;
        magnitude = 7.5f;
        frequency = 75f;
        // Both presets overwrite the shared parameters and then raise intensity by a full unit.
        Shake(1f);
    }

    public void BigShake()
    {
        lerpFactor = 10f;
        decreaseFactor = 3f;
        magnitude = 2f;
        frequency = 100f;
        Shake(1f);
    }

    private float currentIntensity = 0f;
    private float lerpFactor = 1f;
    private float decreaseFactor = 1f;
    private float magnitude = 1f;
    private float frequency = 1f;
    private Vector3 origin = Vector3.zero;
    private Vector3 newPosition = Vector3.zero;
}

/*
 * Each frame, drives a light's intensity and colour from one Perlin noise sample taken along time,
 * so both change smoothly and in step.
 */
using UnityEngine;

public class FireLightFlicker : MonoBehaviour
{
    [SerializeField]
    private Light fireLight;
    [SerializeField]
    private float baseIntensity = 3f;
    [SerializeField]
    private float flickerSpeed = 8f;
    [SerializeField]
    private float flickerAmount = 0.4f;

    private void Update()
    {
        float t = Mathf.PerlinNoise(Time.time * flickerSpeed, 0f);
        // Noise t is roughly 0..1 and becomes an offset of up to ±flickerAmount: with the
        // defaults, t=0.5 gives 3 and t=1 gives 3.4.
        fireLight.intensity = baseIntensity + (t - 0.5f) * 2f * flickerAmount;
        fireLight.color = Color.Lerp(
            new Color(0.1f, 0.5f, 1f),
            new Color(0.7f, 0.0f, 0.2f),
            t);
    }
}

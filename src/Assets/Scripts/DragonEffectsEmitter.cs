/*
 * Each public method plays its clip once on the AudioSource fetched in Awake. OnFire also starts
 * the fire particle system, and OnFireEnd only stops it.
 */
using UnityEngine;

/// <summary>
/// Звуки и пламя последнего босса, вызываемые событиями анимации.
/// </summary>
public class DragonEffectsEmitter : MonoBehaviour
{
    public AudioClip idleClip;
    public AudioClip fireClip;
    public AudioClip attackClip;
    public AudioClip hitClip;
    public AudioClip deathClip;

    public ParticleSystem fire;

    private AudioSource audioSource;

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        // The fire starts out stopped, so it is visible only between an OnFire call and the next
        // OnFireEnd.
        fire.Stop();
    }

    public void OnIdle()
    {
        audioSource.PlayOneShot(idleClip);
    }

    public void OnAttack()
    {
        audioSource.PlayOneShot(attackClip);
    }

    public void OnFire()
    {
        audioSource.PlayOneShot(fireClip);
        fire.Play();
    }

    public void OnFireEnd()
    {
        fire.Stop();
    }

    public void OnHit()
    {
        audioSource.PlayOneShot(hitClip);
    }

    public void OnDeath()
    {
        audioSource.PlayOneShot(deathClip);
    }
}

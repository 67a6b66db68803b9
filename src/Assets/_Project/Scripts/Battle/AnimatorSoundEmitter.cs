/*
 * Plays a random one-shot from one of five clip arrays when its matching private handler is
 * invoked, for example by an animation event that names it. Overlapping one-shots do not cut each
 * other off.
 */
using UnityEngine;

public class AnimatorSoundEmitter : MonoBehaviour
{
    private AudioSource _audioSource;

    public AudioClip[] attackStartClips;
    public AudioClip[] hitClips;
    public AudioClip[] walkSounds;
    public AudioClip[] groundingClips;
    public AudioClip[] dieClips;

    private void Awake()
    {
        _audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so any index it returns is valid. The
    /// array still needs at least one clip by the time its event fires.
    /// </summary>
    private void OnAttackStart()
    {
        AudioClip clip = attackStartClips[Random.Range(0, attackStartClips.Length)];
        _audioSource.PlayOneShot(clip);
    }

    private void OnHurt()
    {
        AudioClip clip = hitClips[Random.Range(0, hitClips.Length)];
        _audioSource.PlayOneShot(clip);
    }

    private void OnDie()
    {
        AudioClip clip = dieClips[Random.Range(0, dieClips.Length)];
        _audioSource.PlayOneShot(clip);
    }

    private void OnWalk()
    {
        AudioClip clip = walkSounds[Random.Range(0, walkSounds.Length)];
        _audioSource.PlayOneShot(clip);
    }

    private void OnGrounding()
    {
        AudioClip clip = groundingClips[Random.Range(0, groundingClips.Length)];
        _audioSource.PlayOneShot(clip);
    }
}

/*
 * When a collider carrying a ThirdPersonController enters the trigger, the ambient music object is
 * deactivated and this object's AudioSource loops the boss clip.
 */
using UnityEngine;

public class BossMusic : MonoBehaviour
{
    public AudioClip clip;
    public AmbientMusicManager ambientMusicManager;

    AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent<ThirdPersonController>(out var player))
        {
            ambientMusicManager.gameObject.SetActive(false);
            audioSource.clip = clip;
            audioSource.loop = true;
            audioSource.Play();
        }
    }
}

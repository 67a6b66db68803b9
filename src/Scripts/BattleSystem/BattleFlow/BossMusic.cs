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
        ambientMusicManager.gameObject.SetActive(false);
        if (other.TryGetComponent<ThirdPersonController>(out var player))
        {
            audioSource.clip = clip;
            audioSource.loop = true;
            audioSource.Play();
        }
    }
}

using UnityEngine;

/// <summary>
/// Синглтон, управляющий звуками интерфейса. Использует PlayOneShot для наслаивания звуков,
/// дополнительно регистрируется в ServiceLocator.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class UIAudioManager : MonoBehaviour
{
    public static UIAudioManager Instance { get; private set; }

    [Header("Clips")]
    public AudioClip hoverClip;   // звук при наведении на кнопку
    public AudioClip clickClip;   // звук при нажатии

    [Header("Volume")]
    [Range(0f, 1f)] public float hoverVolume = 0.4f;
    [Range(0f, 1f)] public float clickVolume = 0.7f;

    private AudioSource _source;

    /// <summary>
    /// The first instance survives scene loads. Later instances destroy themselves.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // дубликат — удаляем сразу, чтобы не было двух UIAudioManager
            Destroy(gameObject);
            // Destroy is deferred, so return keeps a duplicate from overwriting the service
            // registration.
            return;
        }

        _source = GetComponent<AudioSource>();
        _source.playOnAwake = false; // должен воспроизводиться вручную, не при старте сцены
        // PlayOneShot накладывает копии — звуки hover/click не прерывают друг друга.

        if (ServiceLocator.Instance != null)
            ServiceLocator.Instance.RegisterService<UIAudioManager>(this);
    }

    private void OnDestroy()
    {
        // Only the live instance clears the static and unregisters. A duplicate's destruction
        // leaves both alone.
        if (Instance == this)
        {
            Instance = null;
            if (ServiceLocator.Instance != null)
                ServiceLocator.Instance.UnregisterService<UIAudioManager>();
        }
    }

    public void PlayHover()
    {
        // A missing clip is skipped silently.
        if (hoverClip != null)
            _source.PlayOneShot(hoverClip, hoverVolume); // volume — локальный множитель,
                                                          // не заменяет настройку AudioListener
    }

    public void PlayClick()
    {
        if (clickClip != null)
            _source.PlayOneShot(clickClip, clickVolume);
    }
}

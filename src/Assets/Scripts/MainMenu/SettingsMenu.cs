/*
 * Binds master and music volume sliders to exposed audio mixer parameters and keeps their values
 * in PlayerPrefs. On enable it subscribes to the sliders and restores saved values without firing
 * slider callbacks. Each slider change then sets the mixer in decibels and stores the clamped
 * value. Disabling unsubscribes and writes PlayerPrefs to disk.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class SettingsMenu : MonoBehaviour
{
    public Slider masterVolumeSlider;
    public Slider musicVolumeSlider;
    public AudioMixer mixer;

    private const string MasterParameter = "Master";
    private const string MusicParameter = "Music";
    
    /// <summary>
    /// Floor used for silence, since log10 of 0 is negative infinity.
    /// </summary>
    private const float MinDb = -80f;
    private const float DefaultVolume = 1f;

    private const string MasterVolumePrefsKey = "Settings.MasterVolume";
    private const string MusicVolumePrefsKey = "Settings.MusicVolume";

    public void OnEnable()
    {
        if (masterVolumeSlider != null)
        {
            masterVolumeSlider.onValueChanged.AddListener(OnMasterVolumeChanged);
        }

        if (musicVolumeSlider != null)
        {
            musicVolumeSlider.onValueChanged.AddListener(OnMusicVolumeChanged);
        }

        // Loading after subscribing does not trigger the handlers, because values reach the
        // sliders through SetValueWithoutNotify and are not saved again.
        LoadSavedVolumes();
    }

    public void OnDisable()
    {
        if (masterVolumeSlider != null)
        {
            masterVolumeSlider.onValueChanged.RemoveListener(OnMasterVolumeChanged);
        }

        if (musicVolumeSlider != null)
        {
            musicVolumeSlider.onValueChanged.RemoveListener(OnMusicVolumeChanged);
        }

        // Writes pending PlayerPrefs changes to disk so the volumes survive a crash or quit.
        PlayerPrefs.Save();
    }

    private void OnMasterVolumeChanged(float volume)
    {
        SetVolume(MasterParameter, volume);
        SaveVolume(MasterVolumePrefsKey, volume);
    }

    private void OnMusicVolumeChanged(float volume)
    {
        SetVolume(MusicParameter, volume);
        SaveVolume(MusicVolumePrefsKey, volume);
    }

    private void LoadSavedVolumes()
    {
        var masterVolume = PlayerPrefs.GetFloat(MasterVolumePrefsKey, DefaultVolume);
        var musicVolume = PlayerPrefs.GetFloat(MusicVolumePrefsKey, DefaultVolume);

        ApplyLoadedVolume(masterVolumeSlider, MasterParameter, masterVolume);
        ApplyLoadedVolume(musicVolumeSlider, MusicParameter, musicVolume);
    }

    private void ApplyLoadedVolume(Slider slider, string parameter, float volume)
    {
        // Stored values outside 0 to 1 are clamped before they reach the slider and the mixer.
        var clamped = Mathf.Clamp01(volume);
        if (slider != null)
        {
            slider.SetValueWithoutNotify(clamped);
        }

        SetVolume(parameter, clamped);
    }

    private static void SaveVolume(string prefsKey, float volume)
    {
        PlayerPrefs.SetFloat(prefsKey, Mathf.Clamp01(volume));
    }

    private void SetVolume(string parameter, float sliderValue)
    {
        if (mixer == null)
        {
            return;
        }

        var clampedValue = Mathf.Clamp01(sliderValue);
        // Converts the linear slider value to decibels. A value of 1 gives 0 dB, 0.5 about -6 dB,
        // 0.1 gives -20 dB, and 0.0001 or below uses -80 dB, which matches the log at that point.
        var decibels = clampedValue <= 0.0001f ? MinDb : Mathf.Log10(clampedValue) * 20f;
        mixer.SetFloat(parameter, decibels);
    }
}

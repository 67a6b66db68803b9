/*
 * Toggles a settings panel when the Button on the same GameObject is clicked. Awake replaces any
 * button assigned in the inspector with that local component. Start adds the click listener and
 * OnDestroy removes it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Кнопка настроек на меню.
/// </summary>
public class SettingsButton : MonoBehaviour
{
    public Button settingsButton;
    public GameObject settingsPanel;
    
    private void Awake()
    {
        settingsButton = GetComponent<Button>();
    }
    
    private void Start()
    {
        settingsButton.onClick.AddListener(ToggleSettingsPanel);
    }
    
    private void OnDestroy()
    {
        settingsButton.onClick.RemoveListener(ToggleSettingsPanel);
    }
    
    /// <summary>
    /// Включает/выключает страницу настроек.
    /// </summary>
    public void ToggleSettingsPanel()
    {
        // Does nothing when no panel is assigned.
        if (settingsPanel != null)
        {
            bool isActive = settingsPanel.activeSelf;
            settingsPanel.SetActive(!isActive);
        }
    }
}

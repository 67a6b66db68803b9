using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Кнопка "Continue" — деактивируется если нет сохранения.
/// При нажатии загружает сцену Dungeon и автоматически восстанавливает состояние.
/// </summary>
public class ContinueButton : MonoBehaviour
{
    private Button _button;

    private void Start()
    {
        _button = GetComponent<Button>();
        if (_button == null) return;

        // The save state is read only once, in Start. A save made later does not re-enable the
        // button.
        _button.interactable = GameSaveSystem.HasSave;
        _button.onClick.AddListener(OnContinueClicked);
    }

    private void OnDestroy()
    {
        if (_button != null)
            _button.onClick.RemoveListener(OnContinueClicked);
    }

    private void OnContinueClicked()
    {
        // The flag is set before the load is requested, because loading a scene this way unloads
        // this object together with the current scene.
        GameSaveManager.ShouldLoadSave = true;
        SceneManager.LoadScene("Dungeon");
    }
}

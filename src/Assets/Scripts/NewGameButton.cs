using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Кнопка "New Game" — стирает сохранение и унаследованные навыки,
/// запускает сцену Intro; после видео в Dungeon откроется выбор оружия.
/// </summary>
public class NewGameButton : MonoBehaviour
{
    private Button _button;

    private void Start()
    {
        _button = GetComponent<Button>();
        if (_button == null) return;

        _button.onClick.AddListener(OnNewGameClicked);
    }

    private void OnDestroy()
    {
        if (_button != null)
            _button.onClick.RemoveListener(OnNewGameClicked);
    }

    private void OnNewGameClicked()
    {
        GameSaveSystem.Clear();
        InheritanceStorage.Instance?.Clear();
        WeaponSelectMenuUI.ShowOnNewGame = true;
        SceneManager.LoadScene("Intro");
    }
}

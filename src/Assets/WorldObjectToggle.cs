using UnityEngine;

/// <summary>
/// Эффект рычага/цепей на мир: при активации показывает одни объекты и скрывает другие.
/// Активируется из ChainInteractable; GameSaveManager сохраняет состояние по имени объекта.
/// </summary>
public class WorldObjectToggle : MonoBehaviour
{
    [Header("Objects")]
    [Tooltip("Объекты, которые появляются при активации (например, мост)")]
    [SerializeField] private GameObject[] objectsToShow = new GameObject[0];

    [Tooltip("Объекты, которые скрываются при активации")]
    [SerializeField] private GameObject[] objectsToHide = new GameObject[0];

    private bool _activated;

    public bool IsActivated => _activated;

    public void Activate()
    {
        ApplyActivatedState();
        Debug.Log($"[WorldObjectToggle] {name}: активирован.");
    }

    /// <summary>
    /// Мгновенно выставляет активированное состояние — используется при загрузке сохранения.
    /// </summary>
    public void MarkActivated()
    {
        ApplyActivatedState();
    }

    private void ApplyActivatedState()
    {
        _activated = true;

        foreach (GameObject obj in objectsToShow)
        {
            obj.SetActive(true);
        }

        foreach (GameObject obj in objectsToHide)
        {
            obj.SetActive(false);
        }
    }
}

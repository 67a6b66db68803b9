using UnityEngine;

/// <summary>
/// Возвращает забег к началу: бой-зоны, сундуки, двери и цепи в исходное состояние,
/// игрок — на точку старта с полным HP.
/// Вызывается после выбора оружия и после меню наследования.
/// Ключ, рычаги и HP врагов не трогает (каждый бой начинается с полным HP врага, дракон помнит раны).
/// </summary>
public class WorldResetter : MonoBehaviour
{
    [Header("World")]
    [Tooltip("Бой-зоны — снова активируются при сбросе")]
    public BattleZone[] battleZones;

    [Tooltip("Сундуки с навыками — закрываются при сбросе")]
    public ChestInteractable[] chests;

    [Tooltip("Двери — закрываются при сбросе")]
    public DoorInteractable[] doors;

    [Tooltip("Цепи с Timeline — снова доступны при сбросе")]
    public ChainInteractable[] chains;

    [Header("Player")]
    [Tooltip("Точка старта игрока (позиция и поворот по Y)")]
    [SerializeField] private Transform playerSpawnPoint;

    private void Awake()
    {
        ServiceLocator.Instance.RegisterService(this);
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.UnregisterService<WorldResetter>();
    }

    public void ResetWorld()
    {
        foreach (BattleZone zone in battleZones)
        {
            zone.gameObject.SetActive(true);
            zone.enemy.ExitBattle();
        }

        foreach (ChestInteractable chest in chests)
        {
            chest.ResetChest();
        }

        foreach (DoorInteractable door in doors)
        {
            door.ResetDoor();
        }

        foreach (ChainInteractable chain in chains)
        {
            chain.ResetInteractable();
        }

        ResetPlayer();

        Debug.Log("[WorldResetter] Мир сброшен.");
    }

    private void ResetPlayer()
    {
        ThirdPersonController controller = ServiceLocator.Instance.GetService<ThirdPersonController>();
        PlayerBattleEntity player = ServiceLocator.Instance.GetService<PlayerBattleEntity>();

        // CharacterController выключается на время перемещения, как в GameSaveManager.ApplySave
        CharacterController charController = controller.GetComponent<CharacterController>();
        float yaw = playerSpawnPoint.eulerAngles.y;

        charController.enabled = false;
        controller.transform.SetPositionAndRotation(playerSpawnPoint.position, Quaternion.Euler(0f, yaw, 0f));
        charController.enabled = true;

        controller.SetYaw(yaw);

        player.currentHP = player.EffectiveMaxHP;
        player.NotifyHealthChanged();

        controller.enabled = true;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}

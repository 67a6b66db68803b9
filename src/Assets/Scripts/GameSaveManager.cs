/*
 * Builds a SaveData snapshot of the player, currency, upgrades, skills and world objects, and
 * writes it through GameSaveSystem. On scene start it either opens weapon selection for a new game
 * or reads that snapshot back and applies it. World objects are matched between save and load by
 * GameObject name, so objects that must be told apart need unique names. Saving happens on Escape
 * and on application quit, but in neither case while a BattleManager reports an active battle.
 * Start acts on static flags set before the scene loaded, and resets each flag it acts on to
 * false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Управляет сохранением и загрузкой текущей сессии игры.
/// Для синглтона GameSaveManager используйте ServiceLocator.
/// Назначьте ссылки через Inspector.
/// </summary>
public class GameSaveManager : MonoBehaviour
{
    [Header("References")]
    public SkillDatabase skillDatabase;
    public PlayerBattleEntity player;
    public ThirdPersonController controller;
    public WorldResetter worldResetter;

    /// <summary>
    /// Выставить <c>true</c> перед переходом из меню для продолжения игры:
    /// GameSaveManager.Start автоматически загрузит сохранение.
    /// В новой игре оставить <c>false</c> — игрок начнёт со стартовых позиций.
    /// </summary>
    public static bool ShouldLoadSave = false;

    private void Awake()
    {
        // Registered in Awake so other objects can fetch it from their Start; paired with
        // UnregisterService in OnDestroy.
        ServiceLocator.Instance.RegisterService<GameSaveManager>(this);
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.UnregisterService<GameSaveManager>();
    }

    private void Start()
    {
        // Новая игра -> показать меню выбора оружия
        if (WeaponSelectMenuUI.ShowOnNewGame)
        {
            // Cleared first so a later load of this scene does not show the menu again; the key is
            // cleared because a new game starts without it.
            WeaponSelectMenuUI.ShowOnNewGame = false;
            KeyStorage.HasKey = false;
            ServiceLocator.Instance.GetService<WeaponSelectMenuUI>()?.Show(player);
            // The new-game branch takes priority, so weapon selection and loading a save never
            // both happen in one Start.
            return;
        }

        if (!ShouldLoadSave)
        {
            return;
        }

        // Cleared before loading, so a missing or unreadable save is not retried on the next scene
        // load.
        ShouldLoadSave = false;
        SaveData data = GameSaveSystem.Load();
        // Load returns null when there is no file or it fails to parse; the scene then keeps its
        // authored starting state.
        if (data != null)
        {
            ApplySave(data);
        }
    }

    private void Update()
    {
        if (Keyboard.current == null || !Keyboard.current.escapeKey.wasPressedThisFrame)
        {
            return;
        }

        BattleManager battle = ServiceLocator.Instance.GetService<BattleManager>();
        // Escape does nothing during a battle, so this path never saves mid-fight.
        if (battle != null && battle.IsBattleActive)
        {
            return;
        }

        SaveAndReturnToMenu();
    }

    private void OnApplicationQuit()
    {
        BattleManager battle = ServiceLocator.Instance.GetService<BattleManager>();
        if (battle != null && battle.IsBattleActive)
        {
            // Quitting mid-battle leaves the existing save file untouched.
            return;
        }

        Save();
    }

    /// <summary>Сохраняет и возвращается в меню (вызывается по кнопке).</summary>
    public void SaveAndReturnToMenu()
    {
        Save();
        // Unlocks and shows the cursor before switching to the menu scene.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    }

    /// <summary>Сохраняет текущую сессию в файл.</summary>
    public void Save()
    {
        GameSaveSystem.Save(CollectSaveData());
    }

    private SaveData CollectSaveData()
    {
        SaveData data = new SaveData();

        // Position is stored as three floats, and rotation as the Y angle only; ApplySave rebuilds
        // the rotation from that yaw alone.
        Vector3 pos = player.transform.position;
        data.posX = pos.x;
        data.posY = pos.y;
        data.posZ = pos.z;
        data.rotY = player.transform.eulerAngles.y;
        data.playerHP = player.currentHP;
        // An empty string means no weapon; ApplySave skips applying an empty name.
        data.selectedWeaponName = player.weapon != null ? player.weapon.name : "";
        data.currency = CurrencyStorage.Instance?.Amount ?? 0;

        // Апгрейды оружия
        WeaponUpgradeTracker tracker = WeaponUpgradeTracker.Instance;
        // Without a tracker, the bonus fields keep SaveData's defaults.
        if (tracker != null)
        {
            data.bonusDamage = tracker.BonusDamage;
            data.bonusDefence = tracker.BonusDefence;
            data.bonusMaxHP = tracker.BonusMaxHP;
            data.bonusMaxStamina = tracker.BonusMaxStamina;
            data.bonusStaminaRegen = tracker.BonusStaminaRegen;
            data.battlesWithoutBlue = tracker.BattlesWithoutBlue;
            data.battlesWithoutGold = tracker.BattlesWithoutGold;
        }

        // Экипированные навыки
        List<string> equippedNames = new List<string>();
        foreach (SkillData skill in player.skillLoadout.GetAll())
        {
            equippedNames.Add(skill.name);
        }
        data.equippedSkillNames = equippedNames.ToArray();

        // Унаследованные навыки (полный список, чтобы при загрузке их можно было вернуть в хранилище)
        List<string> aliveNames = new List<string>();
        if (InheritanceStorage.Instance != null)
        {
            foreach (SkillData skill in InheritanceStorage.Instance.AliveSkillList)
            {
                aliveNames.Add(skill.name);
            }
        }
        data.aliveSkillNames = aliveNames.ToArray();

        // Уничтоженные бой-зоны
        List<string> defeatedZoneNames = new List<string>();
        foreach (BattleZone zone in GetBattleZones())
        {
            // A zone counts as defeated when its own GameObject is inactive (activeSelf), which is
            // the state ApplySave puts defeated zones in.
            if (zone != null && !zone.gameObject.activeSelf)
            {
                defeatedZoneNames.Add(zone.gameObject.name);
            }
        }
        data.defeatedBattleZoneNames = defeatedZoneNames.ToArray();

        // Открытые сундуки (испоьзует имя GameObject для стабильной идентификации)
        List<string> openedChestNames = new List<string>();
        foreach (ChestInteractable chest in GetChests())
        {
            if (chest != null && chest.IsOpened)
            {
                openedChestNames.Add(chest.gameObject.name);
            }
        }
        data.openedChestNames = openedChestNames.ToArray();

        // Статус ключа
        data.chestKeyCollected = KeyStorage.HasKey;

        // Открытые двери
        List<string> openedDoorNames = new List<string>();
        foreach (DoorInteractable door in GetDoors())
        {
            if (door != null && door.IsOpen)
            {
                openedDoorNames.Add(door.gameObject.name);
            }
        }
        data.openedDoorNames = openedDoorNames.ToArray();

        // Активированные рычаги/рубильники
        List<string> activatedToggleNames = new List<string>();
        foreach (WorldObjectToggle toggle in GetToggles())
        {
            if (toggle != null && toggle.IsActivated)
            {
                activatedToggleNames.Add(toggle.gameObject.name);
            }
        }
        data.activatedToggleNames = activatedToggleNames.ToArray();

        // Текущее здоровье дракона (-1 = дракон не найден на сцене)
        DragonBattleEntity dragon = Object.FindFirstObjectByType<DragonBattleEntity>();
        data.dragonHP = dragon != null ? dragon.currentHP : -1;

        return data;
    }

    private void ApplySave(SaveData data)
    {
        // The CharacterController is disabled around the teleport because, while enabled, it can
        // override a direct change to the transform.
        CharacterController charController = player.GetComponent<CharacterController>();
        if (charController != null)
        {
            charController.enabled = false;
        }
        player.transform.SetPositionAndRotation(
            new Vector3(data.posX, data.posY, data.posZ),
            Quaternion.Euler(0f, data.rotY, 0f)
        );
        if (charController != null)
        {
            charController.enabled = true;
        }

        // The saved yaw goes to the controller as well as the transform.
        controller.SetYaw(data.rotY);

        // Валюта
        CurrencyStorage.Instance?.LoadAmount(data.currency);

        // Апгрейды оружия
        WeaponUpgradeTracker.Instance?.LoadFromSave(
            data.bonusDamage,
            data.bonusDefence,
            data.bonusMaxHP,
            data.bonusMaxStamina,
            data.bonusStaminaRegen,
            data.battlesWithoutBlue,
            data.battlesWithoutGold
        );

        // Выбранное оружие
        if (!string.IsNullOrEmpty(data.selectedWeaponName))
        {
            // Weapon and upgrades are applied before HP, so the clamp below uses EffectiveMaxHP as
            // it stands after them.
            ServiceLocator.Instance.GetService<WeaponSelectMenuUI>()?.ApplyWeaponByName(data.selectedWeaponName);
        }

        // Состояние игрока
        if (data.playerHP >= 0)
        {
            // Clamped to at least 1 so a loaded player is never dead: with a max of 120, a saved
            // 150 loads as 120 and a saved 0 as 1. A negative saved value leaves HP unchanged.
            player.currentHP = Mathf.Clamp(data.playerHP, 1, player.EffectiveMaxHP);
        }


        // Экипированные навыки
        if (skillDatabase != null)
        {
            // Снимаем все экипированные навыки
            foreach (SkillData skill in new List<SkillData>(player.skillLoadout.GetAll()))
            {
                player.skillLoadout.Unequip(skill);
            }

            foreach (string name in data.equippedSkillNames)
            {
                // Names the database does not know are skipped silently.
                SkillData skill = skillDatabase.Find(name);
                if (skill != null)
                {
                    player.skillLoadout.Equip(skill);
                }
            }

            // Унаследованные навыки — через InheritanceStorage
            InheritanceStorage.Instance?.LoadFromSave(data.aliveSkillNames, skillDatabase);
        }
        else
        {
            Debug.LogWarning("[GameSaveManager] SkillDatabase не назначен — навыки не будут загружены.");
        }

        // Уничтоженные бой-зоны — деактивируем, если бой в них выигран
        HashSet<string> defeatedZoneNames = new HashSet<string>(data.defeatedBattleZoneNames);
        foreach (BattleZone zone in GetBattleZones())
        {
            if (zone == null)
            {
                continue;
            }

            if (defeatedZoneNames.Contains(zone.gameObject.name))
            {
                // The enemy's death pose is applied before the zone is deactivated.
                zone.enemy?.ApplyDeathVisual();
                zone.gameObject.SetActive(false);
            }
        }

        // Открытые сундуки
        HashSet<string> openedChestNames = new HashSet<string>(data.openedChestNames);
        foreach (ChestInteractable chest in GetChests())
        {
            if (chest != null && openedChestNames.Contains(chest.gameObject.name))
            {
                chest.MarkOpened();
            }
        }

        // Статус ключа
        KeyStorage.HasKey = data.chestKeyCollected;
        foreach (ChestKeyInteractable chestKey in GetKeyChests())
        {
            // Only marks key chests as collected; when the flag is false they keep their scene
            // state.
            if (chestKey != null && data.chestKeyCollected)
            {
                chestKey.MarkCollected();
            }
        }

        // Открытые двери
        HashSet<string> openedDoorNames = new HashSet<string>(data.openedDoorNames);
        foreach (DoorInteractable door in GetDoors())
        {
            if (door != null && openedDoorNames.Contains(door.gameObject.name))
            {
                door.MarkOpened();
            }
        }

        // Активированные рычаги/рубильники
        HashSet<string> activatedToggleNames = new HashSet<string>(data.activatedToggleNames);
        foreach (WorldObjectToggle toggle in GetToggles())
        {
            if (toggle != null && activatedToggleNames.Contains(toggle.gameObject.name))
            {
                toggle.MarkActivated();
            }
        }

        // Текущее здоровье дракона (-1 = дракон не был найден при сохранении)
        if (data.dragonHP >= 0)
        {
            DragonBattleEntity dragon = Object.FindFirstObjectByType<DragonBattleEntity>();
            if (dragon != null)
            {
                // DragonBattleEntity.Initialize later keeps this value only when it is above 0 and
                // below the max, so 0 or full HP means the fight starts at the value Initialize
                // sets.
                dragon.currentHP = Mathf.Clamp(data.dragonHP, 0, dragon.EffectiveMaxHP);
            }
        }

        Debug.Log("[GameSaveManager] Сохранение загружено.");
    }

    private BattleZone[] GetBattleZones()
    {
        // Prefers the arrays assigned on WorldResetter; the fallback scene search returns objects
        // in no set order and skips inactive ones.
        if (worldResetter != null && worldResetter.battleZones != null)
        {
            return worldResetter.battleZones;
        }

        return Object.FindObjectsByType<BattleZone>(FindObjectsSortMode.None);
    }

    private ChestInteractable[] GetChests()
    {
        if (worldResetter != null && worldResetter.chests != null)
        {
            return worldResetter.chests;
        }

        return Object.FindObjectsByType<ChestInteractable>(FindObjectsSortMode.None);
    }

    private ChestKeyInteractable[] GetKeyChests()
    {
        // Key chests and toggles have no WorldResetter array and are always found by scene search.
        return Object.FindObjectsByType<ChestKeyInteractable>(FindObjectsSortMode.None);
    }

    private DoorInteractable[] GetDoors()
    {
        if (worldResetter != null && worldResetter.doors != null)
        {
            return worldResetter.doors;
        }

        return Object.FindObjectsByType<DoorInteractable>(FindObjectsSortMode.None);
    }

    private WorldObjectToggle[] GetToggles()
    {
        return Object.FindObjectsByType<WorldObjectToggle>(FindObjectsSortMode.None);
    }
}

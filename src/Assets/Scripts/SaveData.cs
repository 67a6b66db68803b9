/// <summary>
/// Снимок сессии игры для save.json (JsonUtility).
/// Заполняется и читается GameSaveManager.
/// </summary>
[System.Serializable]
public class SaveData
{
    // Игрок
    public float posX;
    public float posY;
    public float posZ;
    public float rotY;
    public int playerHP = -1;
    public string selectedWeaponName = "";

    // Валюта
    public int currency;

    // Апгрейды оружия
    public int bonusDamage;
    public int bonusDefence;
    public int bonusMaxHP;
    public int bonusMaxStamina;
    public int bonusStaminaRegen;
    public int battlesWithoutBlue;
    public int battlesWithoutGold;

    // Навыки
    public string[] equippedSkillNames = new string[0];
    public string[] aliveSkillNames = new string[0];

    // Мир
    public string[] defeatedBattleZoneNames = new string[0];
    public string[] openedChestNames = new string[0];
    public bool chestKeyCollected;
    public string[] openedDoorNames = new string[0];
    public string[] activatedToggleNames = new string[0];

    // Текущее здоровье дракона (-1 = дракон не найден на сцене)
    public int dragonHP = -1;
}

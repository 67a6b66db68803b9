using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Battle/Weapon Data")]
public class WeaponData : ScriptableObject
{
    [Header("Info")]
    public string weaponName;
    public Sprite icon; // отображаемая иконка оружия в UI

    [Header("Reward")]
    [Tooltip("Сколько валюты даёт враг при убийстве")]
    public int currencyReward;
    public int defence;

    [Header("Base Stats")]
    public int weaponDamage = 20;
    public int maxHP = 100;
    public int maxStamina = 100;
    public int staminaRegen = 25;
    public int bonusStaminaRegen = 10;

    /// <summary>
    /// Each entry adds its card to the pool count times.
    /// </summary>
    [Header("Card Pool — карты добавляются в пул столько раз, сколько указано")]
    public List<WeaponCardEntry> cardEntries = new(); // пул карт этого оружия: каждая карта может иметь собственное количество копий в пуле
}

[System.Serializable]
public class WeaponCardEntry
{
    public CardData cardData; // ссылка на карту
    /// <summary>
    /// Min only limits values edited in the Inspector.
    /// </summary>
    [Min(1)] public int count = 1; // сколько раз карта добавляется в пул
}

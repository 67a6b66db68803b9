/*
 * Asset describing one card: cardType selects the effect through CardEffectFactory, and each
 * effect reads the numeric fields in its own way.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Battle/Card Data")]
public class CardData : ScriptableObject
{
    [Header("Info")]
    public string cardName;
    [TextArea] public string description;
    public Sprite icon;

    [Header("Type")]
    public CardType cardType;

    public int healAmount;

    [Header("Animations")]
    public string animationTrigger;
    public string counterAnimationTrigger;

    [Header("Cost")]
    public int staminaCost = 10;

    [Header("Values")]
    public float damageCoefficient = 1f;
}

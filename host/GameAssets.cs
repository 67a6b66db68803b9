/*
 * Creates the game's data assets as static readonly fields: cards, weapons built from those cards,
 * skills and the database listing them, animator controllers whose states carry timed events,
 * audio and video clips, a mixer, and one blank sprite used as every icon. Static initialisers run
 * in textual order, so Cards must stay above the weapons and Riposte that read it, and the skills
 * above AllSkills and Database; moving one above what it reads would find that field still null.
 * Data assets are ScriptableObjects filled through Make, and controllers are built with chained
 * AddState calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Video;

/// <summary>
/// The project's assets, made in code as the Unity editor would hold them: cards, weapons, skills and their
/// database, animator controllers with their events, audio and video clips, the mixer, and blank sprites.
/// </summary>
internal static class GameAssets
{
    /// <summary>
    /// Shared as the icon of every card, weapon and skill.
    /// </summary>
    public static readonly Sprite Blank = new Sprite { name = "Blank" };
    public static readonly AudioMixer Mixer = new AudioMixer { name = "MainMixer" };

    /// <summary>
    /// Keyed by CardType so that weapons and Riposte share one instance per type; each trigger
    /// names a state in BattleController. For Block and Feint the coefficient equals the defence
    /// bonus their descriptions state.
    /// </summary>
    public static readonly Dictionary<CardType, CardData> Cards = new Dictionary<CardType, CardData>
    {
        [CardType.Attack] = Card("Card_Attack", "Удар", "Наносит урон оружием. Отменяется уклонением и парированием.", CardType.Attack, 20, 1f, "Attack"),
        [CardType.Dodge] = Card("Card_Dodge", "Уклонение", "Уходит от атаки противника на этом шаге.", CardType.Dodge, 15, 0f, "Dodge"),
        [CardType.Parry] = Card("Card_Parry", "Парирование", "Отбивает атаку и контратакует.", CardType.Parry, 20, 1f, "Parry", "Counter"),
        [CardType.Block] = Card("Card_Block", "Блок", "+8 к защите на этот шаг.", CardType.Block, 10, 8f, "Block"),
        [CardType.Feint] = Card("Card_Feint", "Финт", "+4 к защите на этот шаг.", CardType.Feint, 10, 4f, "Feint"),
        [CardType.AllIn] = Card("Card_AllIn", "Ва-банк", "Мощная атака, но получаемый урон удваивается.", CardType.AllIn, 40, 2f, "AllIn"),
        [CardType.SecondWind] = Card("Card_SecondWind", "Второе дыхание", "Полностью восстанавливает выносливость, но замедляет её восстановление.", CardType.SecondWind, 0, 2f, "SecondWind"),
    };

    /// <summary>
    /// Not in Cards; it is reached only through the Whirlwind skill, plays the Attack state, and
    /// costs 30 with a coefficient of 1.5.
    /// </summary>
    public static readonly CardData WhirlwindCard = Card("Card_Whirlwind", "Вихрь", "Круговой удар: полуторный урон.", CardType.Attack, 30, 1.5f, "Attack");

    /// <summary>
    /// Arguments after the title are damage, HP, stamina, regen, defence and reward, then the
    /// cards: the Sword has 20, 100, 100, 25, 2 and 0. Listing Attack twice gives two entries of
    /// count 1.
    /// </summary>
    public static readonly WeaponData Sword = Weapon("Sword", "Меч", 20, 100, 100, 25, 2, 0,
        CardType.Attack, CardType.Attack, CardType.Dodge, CardType.Parry, CardType.Block, CardType.Feint);
    public static readonly WeaponData Axe = Weapon("Axe", "Топор", 28, 120, 90, 20, 0, 0,
        CardType.Attack, CardType.Attack, CardType.AllIn, CardType.Block, CardType.SecondWind);
    public static readonly WeaponData GoblinDagger = Weapon("GoblinDagger", "Кинжал гоблина", 8, 60, 60, 20, 0, 50,
        CardType.Attack, CardType.Attack, CardType.Dodge, CardType.Block);
    public static readonly WeaponData DragonClaws = Weapon("DragonClaws", "Когти дракона", 45, 400, 150, 40, 5, 500,
        CardType.Attack, CardType.Attack, CardType.Attack, CardType.Block, CardType.AllIn);

    public static readonly SkillData Fury = Passive("Skill_Fury", "Ярость", "+25% к наносимому урону.", PassiveEffectType.DamageBoost, 25f);
    public static readonly SkillData IronSkin = Passive("Skill_IronSkin", "Железная кожа", "+3 к защите.", PassiveEffectType.DefenceBoost, 3f);
    public static readonly SkillData Endurance = Passive("Skill_Endurance", "Выносливость", "+20 к максимальной выносливости.", PassiveEffectType.StaminaBoost, 20f);
    public static readonly SkillData Whirlwind = Active("Skill_Whirlwind", "Вихрь", "Добавляет в руку карту «Вихрь».", WhirlwindCard);
    /// <summary>
    /// Riposte's card is the same object as Cards[CardType.Parry].
    /// </summary>
    public static readonly SkillData Riposte = Active("Skill_Riposte", "Рипост", "Добавляет в руку ещё одно парирование.", Cards[CardType.Parry]);

    public static readonly SkillData[] AllSkills = { Fury, IronSkin, Endurance, Whirlwind, Riposte };

    /// <summary>
    /// The database's allSkills is the AllSkills array itself, not a copy.
    /// </summary>
    public static readonly SkillDatabase Database = Make<SkillDatabase>("SkillDatabase", db => db.allSkills = AllSkills);

    /// <summary>
    /// AddState takes a state name, its length in seconds, then (time, event) pairs, so Land fires
    /// OnGrounding 0.05 s in.
    /// </summary>
    public static readonly RuntimeAnimatorController PlayerDefault = new RuntimeAnimatorController("PlayerDefault")
        .AddState("Idle", 1f)
        .AddState("Land", 0.3f, (0.05f, "OnGrounding"));
    public static readonly RuntimeAnimatorController PlayerBattle = BattleController("PlayerBattle", sounds: true);
    /// <summary>
    /// GoblinDefault has no states.
    /// </summary>
    public static readonly RuntimeAnimatorController GoblinDefault = new RuntimeAnimatorController("GoblinDefault");
    public static readonly RuntimeAnimatorController GoblinBattle = BattleController("GoblinBattle", sounds: false);
    public static readonly RuntimeAnimatorController DragonDefault = new RuntimeAnimatorController("DragonDefault")
        .AddState("Idle", 2f, (1f, "OnIdle"));
    /// <summary>
    /// Every dragon state ends with OnAnimationComplete at its full length; Attack breathes fire
    /// from OnFire at 0.3 s to OnFireEnd at 0.8 s.
    /// </summary>
    public static readonly RuntimeAnimatorController DragonBattle = new RuntimeAnimatorController("DragonBattle")
        .AddState("Attack", 1f, (0.1f, "OnAttack"), (0.3f, "OnFire"), (0.8f, "OnFireEnd"), (1f, "OnAnimationComplete"))
        .AddState("AllIn", 1.2f, (0.1f, "OnAttack"), (0.3f, "OnFire"), (1f, "OnFireEnd"), (1.2f, "OnAnimationComplete"))
        .AddState("Block", 0.5f, (0.5f, "OnAnimationComplete"))
        .AddState("Hit", 0.4f, (0.05f, "OnHit"), (0.4f, "OnAnimationComplete"))
        .AddState("Death", 1.5f, (0.1f, "OnDeath"), (1.5f, "OnAnimationComplete"));
    public static readonly RuntimeAnimatorController Hero = new RuntimeAnimatorController("Hero")
        .AddState("EasterEgg", 2f);

    public static readonly VideoClip IntroVideo = new VideoClip("Intro", 3.0);
    public static readonly VideoClip FinalVideo = new VideoClip("Final", 3.0);

    /// <summary>
    /// Length in samples is seconds × 44100, mono, not streamed: 0.4 s gives 17640 samples.
    /// </summary>
    public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    private static T Make<T>(string name, System.Action<T> fill) where T : ScriptableObject, new()
    {
        var asset = ScriptableObject.CreateInstance<T>();
        // The name is set before fill runs.
        asset.name = name;
        fill(asset);
        return asset;
    }

    private static CardData Card(string asset, string title, string description, CardType type, int cost, float coefficient,
        string trigger, string counterTrigger = null) => Make<CardData>(asset, c =>
    {
        c.cardName = title;
        c.description = description;
        c.icon = Blank;
        c.cardType = type;
        c.staminaCost = cost;
        c.damageCoefficient = coefficient;
        c.animationTrigger = trigger;
        // counterAnimationTrigger stays null for every card but Parry, whose is "Counter".
        c.counterAnimationTrigger = counterTrigger;
    });

    private static WeaponData Weapon(string asset, string title, int damage, int hp, int stamina, int regen, int defence, int reward,
        params CardType[] cards) => Make<WeaponData>(asset, w =>
    {
        w.weaponName = title;
        w.icon = Blank;
        w.weaponDamage = damage;
        w.maxHP = hp;
        w.maxStamina = stamina;
        w.staminaRegen = regen;
        w.defence = defence;
        w.currencyReward = reward;
        // Each listed type adds its own entry of count 1, so repeats add entries rather than
        // raising a count.
        foreach (CardType type in cards) w.cardEntries.Add(new WeaponCardEntry { cardData = Cards[type], count = 1 });
    });

    private static SkillData Passive(string asset, string title, string description, PassiveEffectType effect, float value) =>
        Make<SkillData>(asset, s =>
        {
            s.skillName = title;
            s.description = description;
            s.icon = Blank;
            s.category = SkillCategory.Passive;
            // The passive data is a separate asset, named with the skill's asset name plus
            // "_Passive".
            s.passiveData = Make<PassiveSkillData>(asset + "_Passive", p =>
            {
                p.effectType = effect;
                p.value = value;
            });
        });

    private static SkillData Active(string asset, string title, string description, CardData card) => Make<SkillData>(asset, s =>
    {
        s.skillName = title;
        s.description = description;
        s.icon = Blank;
        s.category = SkillCategory.Active;
        s.cardData = card;
    });

    /// <summary>A battle controller: a state for every card's trigger and the reactions, each ending in OnAnimationComplete.</summary>
    private static RuntimeAnimatorController BattleController(string name, bool sounds)
    {
        (float, string)[] Events(float length, string sound) => sounds && sound != null
            ? new[] { (0.05f, sound), (length, "OnAnimationComplete") }
            : new[] { (length, "OnAnimationComplete") };

        // When sounds is on and a sound is given, the sound fires 0.05 s in and
        // OnAnimationComplete fires at the state's length; otherwise only the completion event is
        // added. PlayerBattle's Hit gives OnHurt at 0.05 s and completion at 0.4 s, while
        // GoblinBattle's Hit gives only the completion at 0.4 s.
        return new RuntimeAnimatorController(name)
            .AddState("Attack", 0.8f, Events(0.8f, "OnAttackStart"))
            .AddState("AllIn", 1f, Events(1f, "OnAttackStart"))
            .AddState("Counter", 0.7f, Events(0.7f, "OnAttackStart"))
            .AddState("Dodge", 0.6f, Events(0.6f, null))
            .AddState("Parry", 0.6f, Events(0.6f, null))
            .AddState("Block", 0.5f, Events(0.5f, null))
            .AddState("Feint", 0.5f, Events(0.5f, null))
            .AddState("SecondWind", 0.6f, Events(0.6f, null))
            .AddState("Hit", 0.4f, Events(0.4f, "OnHurt"))
            .AddState("Death", 1.2f, Events(1.2f, "OnDie"));
    }
}

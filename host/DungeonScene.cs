/*
 * Builds the Dungeon scene in code. Build.Obj creates and places objects, Build.Add attaches a
 * component and sets its named fields, and the Box, Hint, Ui, Text, Button and Slider helpers make
 * boxes and UI parts. Load works top-down: camera and floor, the player, the world objects along
 * the corridor, the UI from BattleHud and Panels, and last the manager objects. The managers come
 * last because they take references to the player, zones, chest, door, chains and UI built before
 * them, and each reference must exist before the field that holds it is set. Template objects such
 * as the damage popup and card layouts are marked with MarkAsPrefab and handed to the components
 * that copy them.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

/// <summary>
/// The Dungeon scene, built as Unity would load it. A corridor along +z, 10 m wide; the player starts at z = 0 facing +z
/// and walks 4 m a second, so `hold w` reaches each place in turn: KeyChest z 5, Chest 11, Door 17, Chains 23,
/// GoblinZone 30, BossMusic 36, DragonZone 42 (6 m wide: one may slip past it along a wall), Exit 50.
/// </summary>
internal static class DungeonScene
{
    /// <summary>
    /// The floor's layer. The player's groundMask is built as 1 &lt;&lt; 6 = 64, a mask holding
    /// this layer alone, so ground checks see only the floor.
    /// </summary>
    public const int GroundLayer = 6;

    public static void Load()
    {
        // Placed 3 m up and 4 m behind the start, with the battle camera and shaking components on
        // the same object.
        GameObject camera = Build.Obj("Main Camera", null, 0f, 3f, -4f);
        camera.AddComponent<Camera>();
        camera.AddComponent<BattleCamera>();
        camera.AddComponent<CameraShaker>();

        // A 1 m thick slab centred 0.5 m down, so its top is at y 0; being 120 m long around z 45,
        // it runs from z -15 to 105 and covers every place up to the Exit at 50.
        GameObject floor = Build.Obj("Floor", null, 0f, -0.5f, 45f);
        floor.layer = GroundLayer;
        Build.Box(floor, new Vector3(10f, 1f, 120f));

        // Its transform is handed to WorldResetter below as playerSpawnPoint.
        GameObject spawn = Build.Obj("PlayerSpawn");
        // Player hands back the controller and both weapon models through out parameters, because
        // GameSaveManager and the weapon select panel need them later.
        PlayerBattleEntity player = Player(out ThirdPersonController controller, out GameObject swordModel, out GameObject axeModel);

        // ---- The world, in walking order ----
        GameObject keyChest = Build.Obj("KeyChest", null, 2f, 0f, 5f);
        // Each interactable's hint is a child of its own object; this chest also gets a glow
        // object and a Lid raised 0.5 m.
        Build.Add<ChestKeyInteractable>(keyChest, ("hintCanvas", Build.Hint("KeyHint", keyChest.transform, "[E] Взять ключ")),
            ("chestVFX", Build.Obj("KeyGlow", keyChest.transform)), ("lid", Build.Obj("Lid", keyChest.transform, 0f, 0.5f, 0f).transform));

        GameObject chestGo = Build.Obj("Chest", null, 2f, 0f, 11f);
        // possibleSkills gets its own List copied from AllSkills, so changes to the chest's pool
        // leave the shared array as it was.
        ChestInteractable chest = Build.Add<ChestInteractable>(chestGo, ("hintCanvas", Build.Hint("ChestHint", chestGo.transform, "[E] Открыть")),
            ("possibleSkills", new List<SkillData>(GameAssets.AllSkills)), ("chestVFX", Build.Obj("ChestGlow", chestGo.transform)),
            ("lid", Build.Obj("Lid", chestGo.transform, 0f, 0.5f, 0f).transform));

        GameObject doorGo = Build.Obj("Door", null, 0f, 0f, 17f);
        // The door has two hints, one for opening and one shown without a key, plus the DoorLeaf
        // child that moves.
        DoorInteractable door = Build.Add<DoorInteractable>(doorGo, ("hintCanvas", Build.Hint("DoorHint", doorGo.transform, "[E] Открыть дверь")),
            ("noKeyHintCanvas", Build.Hint("NoKeyHint", doorGo.transform, "Нужен ключ")), ("doorTransform", Build.Obj("DoorLeaf", doorGo.transform).transform));

        ChainInteractable chains = Chains();

        // The goblin stands at z 33, the zone's 30 plus the EnemySpot's 3 m offset, so it already
        // waits at its battle spot.
        BattleZone goblinZone = Zone("GoblinZone", 30f, 10f, Enemy<EnemyBattleEntity>("Goblin", 33f, GameAssets.GoblinDagger,
            GameAssets.GoblinDefault, GameAssets.GoblinBattle));

        // The ambient player is made here so that BossMusic can be given a reference to it.
        AmbientMusicManager ambient = Build.Add<AmbientMusicManager>(Build.Obj("AmbientMusic"), ("clip", GameAssets.Clip("ambient_cave", 60f)));
        GameObject bossMusic = Build.Obj("BossMusic", null, 0f, 0f, 36f);
        // A box across the full 10 m corridor, centred 1.5 m up so its 3 m height starts at the
        // floor; the player crosses it at z 36, between the two fights.
        Build.Box(bossMusic, new Vector3(10f, 3f, 1f), true, new Vector3(0f, 1.5f, 0f));
        // The AudioSource starts silent, and BossMusic is given the clip and the ambient manager.
        Build.Add<AudioSource>(bossMusic, ("playOnAwake", false));
        Build.Add<BossMusic>(bossMusic, ("clip", GameAssets.Clip("boss_theme", 90f)), ("ambientMusicManager", ambient));

        // The dragon is placed at z 46, while its zone below is at 42.
        DragonBattleEntity dragon = Enemy<DragonBattleEntity>("Dragon", 46f, GameAssets.DragonClaws, GameAssets.DragonDefault, GameAssets.DragonBattle);
        Build.Add<AudioSource>(dragon.gameObject, ("playOnAwake", false));
        GameObject fire = Build.Obj("Fire", dragon.transform, 0f, 2f, -1f);
        // The emitter's clips play on the dragon's own object, and its fire is a ParticleSystem on
        // the Fire child, 2 m up.
        Build.Add<DragonEffectsEmitter>(dragon.gameObject, ("idleClip", GameAssets.Clip("dragon_breath", 1f)),
            ("fireClip", GameAssets.Clip("dragon_fire", 1.5f)), ("attackClip", GameAssets.Clip("dragon_roar", 1f)),
            ("hitClip", GameAssets.Clip("dragon_hit", 0.5f)), ("deathClip", GameAssets.Clip("dragon_death", 2f)), ("fire", fire.AddComponent<ParticleSystem>()));
        // A 6 m trigger in a 10 m corridor leaves 2 m free beside each wall.
        BattleZone dragonZone = Zone("DragonZone", 42f, 6f, dragon);

        GameObject exit = Build.Obj("Exit", null, 0f, 0f, 50f);
        Build.Box(exit, new Vector3(10f, 3f, 1f), true, new Vector3(0f, 1.5f, 0f));
        // Same span as the BossMusic box, and it carries Final.
        exit.AddComponent<Final>();

        GameObject torch = Build.Obj("Torch", null, 4f, 2f, 8f);
        // The torch's light flickers through LightFlicker on the same object; the brazier's
        // FireLightFlicker is given the Light added to its own object.
        Build.Add<Light>(torch, ("intensity", 2f));
        torch.AddComponent<LightFlicker>();
        GameObject brazier = Build.Obj("Brazier", null, -4f, 1f, 20f);
        Build.Add<FireLightFlicker>(brazier, ("fireLight", brazier.AddComponent<Light>()));

        // ---- UI ----
        Transform canvas = MenuScenes.Canvas("Canvas");
        // The BattleHUD root is kept so that BattleManager can be given it as battleUIRoot.
        GameObject battleRoot = BattleHud(canvas);
        // Panels takes the player and both weapon models for the weapon select menu.
        Panels(canvas, player, swordModel, axeModel);

        // ---- Systems ----
        Build.Add<BattleManager>(Build.Obj("BattleManager"), ("defaultPlayerAnimator", GameAssets.PlayerDefault),
            ("battlePlayerAnimator", GameAssets.PlayerBattle), ("playerEntity", player), ("battleUIRoot", battleRoot));
        // These system objects get their components with no fields set.
        Build.Obj("RoundResolver").AddComponent<RoundResolver>();
        Build.Obj("BattleLogger").AddComponent<BattleLogger>();
        // The popup is marked as a prefab and given to DamagePopupSpawner as its template.
        GameObject popup = Build.Obj("DamagePopup").MarkAsPrefab();
        popup.AddComponent<DamagePopup>();
        Build.Add<DamagePopupSpawner>(Build.Obj("DamagePopupSpawner"), ("popupPrefab", popup));
        // WorldResetter gets both zones, the chest, the door, the chains and the spawn point; it
        // is built before GameSaveManager, which takes it as a field.
        WorldResetter resetter = Build.Add<WorldResetter>(Build.Obj("WorldResetter"), ("battleZones", new[] { goblinZone, dragonZone }),
            ("chests", new[] { chest }), ("doors", new[] { door }), ("chains", new[] { chains }), ("playerSpawnPoint", spawn.transform));
        Build.Add<GameSaveManager>(Build.Obj("GameSaveManager"), ("skillDatabase", GameAssets.Database), ("player", player),
            ("controller", controller), ("worldResetter", resetter));
        Build.Obj("InheritanceStorage").AddComponent<InheritanceStorage>();
        Build.Obj("CurrencyStorage").AddComponent<CurrencyStorage>();
        Build.Obj("WeaponUpgradeTracker").AddComponent<WeaponUpgradeTracker>();
        Build.Obj("SkillManager").AddComponent<SkillManager>();
    }

    private static PlayerBattleEntity Player(out ThirdPersonController controller, out GameObject swordModel, out GameObject axeModel)
    {
        GameObject go = Build.Obj("Player");
        // The CharacterController's centre is 1 m up; GroundCheck and CameraTarget, the latter 1.6
        // m up, are children so they move with the player and are given to ThirdPersonController.
        Build.Add<CharacterController>(go, ("center", new Vector3(0f, 1f, 0f)));
        Transform groundCheck = Build.Obj("GroundCheck", go.transform).transform;
        Transform cameraTarget = Build.Obj("CameraTarget", go.transform, 0f, 1.6f, 0f).transform;

        GameObject model = Build.Obj("PlayerModel", go.transform);
        // The model's Animator starts on PlayerDefault; BattleManager is given PlayerDefault and
        // PlayerBattle to switch between.
        Build.Add<Animator>(model, ("runtimeAnimatorController", GameAssets.PlayerDefault));
        Build.Add<AudioSource>(model, ("playOnAwake", false));
        Build.Add<AnimatorSoundEmitter>(model,
            ("attackStartClips", new[] { GameAssets.Clip("swing_1", 0.4f), GameAssets.Clip("swing_2", 0.4f) }),
            ("hitClips", new[] { GameAssets.Clip("hurt", 0.5f) }), ("walkSounds", new[] { GameAssets.Clip("step", 0.3f) }),
            ("groundingClips", new[] { GameAssets.Clip("land", 0.3f) }), ("dieClips", new[] { GameAssets.Clip("death", 1.2f) }));
        // Both weapon models share one offset under the model; the axe starts inactive so only the
        // sword shows, matching the Sword the entity is given.
        swordModel = Build.Obj("SwordModel", model.transform, 0.4f, 1f, 0f);
        axeModel = Build.Obj("AxeModel", model.transform, 0.4f, 1f, 0f);
        axeModel.SetActive(false);

        // The cast turns the bit value into the LayerMask type the field holds.
        controller = Build.Add<ThirdPersonController>(go, ("groundCheck", groundCheck), ("groundMask", (LayerMask)(1 << GroundLayer)),
            ("cameraTarget", cameraTarget));
        go.AddComponent<HitReactionHandler>();
        // The entity is added last and returned, with its weapon starting as Sword.
        return Build.Add<PlayerBattleEntity>(go, ("weapon", GameAssets.Sword));
    }

    private static T Enemy<T>(string name, float z, WeaponData weapon, RuntimeAnimatorController idle, RuntimeAnimatorController battle)
        where T : EnemyBattleEntity
    {
        GameObject go = Build.Obj(name, null, 0f, 0f, z);
        // Turned 180° about y to face -z, toward the player coming from z 0.
        go.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        // Starts on the idle controller; both controllers are also set as defaultAnimator and
        // battleAnimator.
        Build.Add<Animator>(go, ("runtimeAnimatorController", idle));
        go.AddComponent<HitReactionHandler>();
        return Build.Add<T>(go, ("weapon", weapon), ("defaultAnimator", idle), ("battleAnimator", battle));
    }

    /// <summary>A trigger across the corridor that starts a fight: the player stands at its centre, the enemy 3 m on.</summary>
    private static BattleZone Zone(string name, float z, float width, EnemyBattleEntity enemy)
    {
        GameObject go = Build.Obj(name, null, 0f, 0f, z);
        Build.Box(go, new Vector3(width, 3f, 2f), true, new Vector3(0f, 1.5f, 0f));
        // PlayerSpot sits at the zone's origin; EnemySpot is 3 m on, turned to face back toward
        // it.
        Transform playerSpot = Build.Obj("PlayerSpot", go.transform).transform;
        Transform enemySpot = Build.Obj("EnemySpot", go.transform, 0f, 0f, 3f).transform;
        enemySpot.rotation = Quaternion.Euler(0f, 180f, 0f);
        // From (5, 3, 1.5) relative to the zone, the direction (-5, -2, 0) reaches (0, 1, 1.5)
        // after one step: 1 m up, halfway between the two spots at z 0 and 3.
        Transform battleCam = Build.Obj("BattleCam", go.transform, 5f, 3f, 1.5f).transform;
        battleCam.rotation = Quaternion.LookRotation(new Vector3(-5f, -2f, 0f));
        return Build.Add<BattleZone>(go, ("cameraTransform", battleCam), ("enemyTransform", enemySpot), ("playerTransform", playerSpot), ("enemy", enemy));
    }

    /// <summary>Chains whose timeline lowers a chain and drops a fallen one into view; they lower the Bridge too.</summary>
    private static ChainInteractable Chains()
    {
        GameObject go = Build.Obj("Chains", null, -2f, 0f, 23f);
        // The chain starts 3 m up, the same as the tween's start position.
        GameObject chain = Build.Obj("Chain", go.transform, 0f, 3f, 0f);
        GameObject fallen = Build.Obj("FallenChain", go.transform);
        // The fallen chain starts hidden, and the activation track below shows it.
        fallen.SetActive(false);

        var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        timeline.name = "ChainsTimeline";
        // The tween clip runs from 0 to 2.5 s and lowers the chain from y 3 to 0.5.
        var tweenTrack = timeline.CreateTrack<TransformTweenTrack>("Chain");
        TimelineClip tween = tweenTrack.CreateClip<TransformTweenClip>();
        tween.start = 0;
        tween.duration = 2.5;
        var tweenAsset = (TransformTweenClip)tween.asset;
        tweenAsset.startPosition = new Vector3(0f, 3f, 0f);
        tweenAsset.endPosition = new Vector3(0f, 0.5f, 0f);
        // The activation clip runs from 1 s to 2.5 s, ending when the tween ends.
        var activationTrack = timeline.CreateTrack<GameObjectActivationTrack>("FallenChain");
        activationTrack.restoreOnStop = false;
        TimelineClip show = activationTrack.CreateClip<GameObjectActivationClip>();
        show.start = 1;
        show.duration = 1.5;
        ((GameObjectActivationClip)show.asset).setActive = true;

        // The director does not play on awake; it is handed to ChainInteractable below.
        PlayableDirector director = Build.Add<PlayableDirector>(go, ("playableAsset", timeline), ("playOnAwake", false));
        // Bindings connect each track to what it drives: the tween to the chain's Transform, the
        // activation track to the fallen chain object.
        director.SetGenericBinding(tweenTrack, chain.transform);
        director.SetGenericBinding(activationTrack, fallen);

        GameObject bridge = Build.Obj("Bridge", null, -4f, 0f, 23f);
        GameObject deck = Build.Obj("BridgeDeck", bridge.transform);
        // The deck starts hidden and the Chasm shown; the toggle lists the deck to show and the
        // Chasm to hide, so triggering it swaps the two.
        deck.SetActive(false);
        WorldObjectToggle toggle = Build.Add<WorldObjectToggle>(bridge, ("objectsToShow", new[] { deck }),
            ("objectsToHide", new[] { Build.Obj("Chasm", bridge.transform) }));

        // togglesOnTrigger carries the bridge's toggle, so pulling the chains both plays the
        // timeline and changes the bridge; shakeDelay is 1.5.
        return Build.Add<ChainInteractable>(go, ("hintCanvas", Build.Hint("ChainHint", go.transform, "[E] Потянуть цепи")),
            ("director", director), ("togglesOnTrigger", new[] { toggle }), ("shakeDelay", 1.5f));
    }

    /// <summary>The battle HUD root with the hand, and the BattleUI beside it; returns the root.</summary>
    private static GameObject BattleHud(Transform canvas)
    {
        GameObject root = Build.Ui("BattleHUD", canvas).gameObject;
        // The hotbar lays cards out in a row 10 apart, and CardHandView fills it from the card
        // prefab.
        RectTransform hotbar = Build.Ui("Hotbar", root.transform, -400f, -420f, 900f, 180f);
        hotbar.gameObject.AddComponent<HotbarAnimator>();
        Build.Add<HorizontalLayoutGroup>(hotbar.gameObject, ("spacing", 10f));
        CardHandView hand = Build.Add<CardHandView>(Build.Ui("Hand", root.transform).gameObject, ("cardPrefab", CardPrefab()), ("cardContainer", hotbar));

        // BattleUI is a sibling of BattleHUD under the canvas, not inside it, so the returned root
        // does not contain it.
        RectTransform ui = Build.Ui("BattleUI", canvas);
        var slots = new CardStepSlot[3];
        for (int i = 0; i < 3; i++)
        {
            // Three step slots at x -150, 0 and 150, each holding an Image, a Name label and a
            // hidden Highlight.
            RectTransform slot = Build.Ui($"Step{i + 1}", ui, -150f + 150f * i, -200f, 120f, 60f);
            GameObject highlight = Build.Ui("Highlight", slot).gameObject;
            highlight.SetActive(false);
            slots[i] = new CardStepSlot { cardIcon = slot.gameObject.AddComponent<Image>(), cardNameLabel = Build.Text("Name", slot, ""), highlightObject = highlight };
        }
        RectTransform result = Build.Ui("ResultPanel", ui, 0f, 200f, 400f, 100f);
        // Player bars are on the left at x -700 and enemy bars on the right at 700, with their
        // numbers at ±550.
        Build.Add<BattleUI>(ui.gameObject,
            ("playerHPBar", Build.Slider("PlayerHP", ui, -700f, 450f)), ("playerStaminaBar", Build.Slider("PlayerStamina", ui, -700f, 400f)),
            ("enemyHPBar", Build.Slider("EnemyHP", ui, 700f, 450f)), ("enemyStaminaBar", Build.Slider("EnemyStamina", ui, 700f, 400f)),
            ("playerHPText", Build.Text("PlayerHPText", ui, "", -550f, 450f)), ("playerStaminaText", Build.Text("PlayerStaminaText", ui, "", -550f, 400f)),
            ("enemyHPText", Build.Text("EnemyHPText", ui, "", 550f, 450f)), ("enemyStaminaText", Build.Text("EnemyStaminaText", ui, "", 550f, 400f)),
            ("roundLabel", Build.Text("RoundLabel", ui, "", 0f, 480f)), ("phaseLabel", Build.Text("PhaseLabel", ui, "", 0f, 430f)),
            ("stepSlots", slots), ("cardHandView", hand),
            ("confirmButton", Build.Button("Confirm", ui, "Подтвердить", 650f, -420f)), ("inventoryButton", Build.Button("Inventory", ui, "Инвентарь", -800f, -420f)),
            ("resultPanel", result.gameObject), ("resultLabel", Build.Text("ResultLabel", result, "")));
        return root;
    }

    private static GameObject CardPrefab()
    {
        // Made with no parent and marked as a prefab; CardHandView is given it as cardPrefab.
        RectTransform card = Build.Ui("Card", null, 0f, 0f, 120f, 180f);
        card.gameObject.MarkAsPrefab();
        // The Selected overlay, Icon, Name, Cost and Order children are made first so CardView's
        // fields can point at them; the Button and tooltip trigger go on the card itself.
        GameObject selected = Build.Ui("Selected", card).gameObject;
        selected.AddComponent<Image>();
        Build.Add<CardView>(card.gameObject, ("cardBackground", card.gameObject.AddComponent<Image>()),
            ("cardIcon", Build.Ui("Icon", card).gameObject.AddComponent<Image>()), ("cardName", Build.Text("Name", card, "", 0f, 60f)),
            ("staminaCost", Build.Text("Cost", card, "", 40f, 80f)), ("selectedOverlay", selected), ("numberInOrder", Build.Text("Order", card, "", -40f, 80f)));
        card.gameObject.AddComponent<Button>();
        card.gameObject.AddComponent<CardTooltipTrigger>();
        return card.gameObject;
    }

    private static GameObject SkillCardPrefab(string name, bool choice)
    {
        RectTransform card = Build.Ui(name, null, 0f, 0f, 140f, 60f);
        card.gameObject.MarkAsPrefab();
        Image icon = card.gameObject.AddComponent<Image>();
        TextMeshProUGUI skillName = Build.Text("Name", card, "");
        // A choice card gets a Button, a Selected overlay and InheritanceSkillCard for picking;
        // otherwise it is a display-only InventorySkillCardView with a category badge. Both kinds
        // get a tooltip trigger.
        if (choice)
        {
            card.gameObject.AddComponent<Button>();
            GameObject selected = Build.Ui("Selected", card).gameObject;
            Build.Add<InheritanceSkillCard>(card.gameObject, ("icon", icon), ("skillName", skillName), ("selectedOverlay", selected));
        }
        else
        {
            Build.Add<InventorySkillCardView>(card.gameObject, ("icon", icon), ("skillName", skillName), ("categoryBadge", Build.Text("Category", card, "", 0f, -20f)));
        }
        card.gameObject.AddComponent<InheritanceTooltipTrigger>();
        return card.gameObject;
    }

    private static void Panels(Transform canvas, PlayerBattleEntity player, GameObject swordModel, GameObject axeModel)
    {
        RectTransform tooltip = Build.Ui("CardTooltip", canvas, 0f, 0f, 300f, 120f);
        Build.Add<CardTooltip>(tooltip.gameObject, ("descriptionText", Build.Text("Description", tooltip, "")), ("panel", tooltip));

        RectTransform inventory = Build.Ui("InventoryPanel", canvas, -400f, 0f, 300f, 600f);
        RectTransform skills = Build.Ui("Skills", inventory);
        // visibleX and hiddenX give the panel's two horizontal positions, -760 and -1200.
        Build.Add<BattleInventoryPanel>(inventory.gameObject, ("panel", inventory), ("visibleX", -760f), ("hiddenX", -1200f),
            ("skillContainer", skills), ("skillCardPrefab", SkillCardPrefab("SkillCard", false)));

        RectTransform upgrades = Build.Ui("UpgradePanel", canvas, 0f, 0f, 900f, 400f);
        Build.Text("UpgradeTitle", upgrades, "Выберите улучшение оружия", 0f, 180f);
        var cards = new WeaponUpgradeCardUI[3];
        for (int i = 0; i < 3; i++)
        {
            // Upgrade cards at x -300, 0 and 300, each with a background Image, Stat and Rarity
            // labels, a Selected overlay and a Button.
            RectTransform card = Build.Ui($"Upgrade{i + 1}", upgrades, -300f + 300f * i, 0f, 250f, 300f);
            GameObject selected = Build.Ui("Selected", card).gameObject;
            cards[i] = Build.Add<WeaponUpgradeCardUI>(card.gameObject, ("background", card.gameObject.AddComponent<Image>()),
                ("statLabel", Build.Text("Stat", card, "", 0f, 40f)), ("rarityLabel", Build.Text("Rarity", card, "", 0f, -40f)),
                ("selectedOverlay", selected), ("button", card.gameObject.AddComponent<Button>()));
        }
        Build.Add<WeaponUpgradePanel>(upgrades.gameObject, ("cards", cards));

        RectTransform inheritance = Build.Ui("InheritanceMenu", canvas, 0f, 0f, 900f, 500f);
        Build.Text("InheritanceTitle", inheritance, "Вы погибли. Выберите навыки, которые перейдут дальше", 0f, 220f);
        RectTransform choices = Build.Ui("Choices", inheritance, -300f, 0f, 800f, 100f);
        Build.Add<HorizontalLayoutGroup>(choices.gameObject, ("spacing", 10f));
        // The inheritance menu uses the selectable SkillChoice prefab, laid out in a horizontal
        // row.
        Build.Add<InheritanceMenuUI>(inheritance.gameObject, ("cardPrefab", SkillCardPrefab("SkillChoice", true)), ("cardContainer", choices),
            ("confirmButton", Build.Button("InheritConfirm", inheritance, "Подтвердить", 0f, -200f)),
            ("selectionLabel", Build.Text("SelectionLabel", inheritance, "", 0f, -140f)), ("canvasGroup", inheritance.gameObject.AddComponent<CanvasGroup>()));

        RectTransform skillTooltip = Build.Ui("SkillTooltip", canvas, 0f, 0f, 300f, 150f);
        Build.Add<InheritanceTooltip>(skillTooltip.gameObject, ("skillNameText", Build.Text("SkillName", skillTooltip, "")),
            ("categoryText", Build.Text("Category", skillTooltip, "")), ("descriptionText", Build.Text("Description", skillTooltip, "")), ("panel", skillTooltip));

        RectTransform weapons = Build.Ui("WeaponSelect", canvas, 0f, 0f, 900f, 500f);
        Build.Text("WeaponTitle", weapons, "Выберите оружие", 0f, 220f);
        // The descriptions repeat numbers held in GameAssets (Sword damage 20 and defence 2, Axe
        // damage 28 and HP 120) as plain text, so they must change together.
        var options = new[]
        {
            WeaponOption(weapons, "Sword", "Меч", -200f, GameAssets.Sword, swordModel, "Меч: быстрые удары, парирование и финт. Урон 20, защита 2."),
            WeaponOption(weapons, "Axe", "Топор", 200f, GameAssets.Axe, axeModel, "Топор: тяжёлые удары и ва-банк. Урон 28, здоровье 120."),
        };
        Build.Add<WeaponSelectMenuUI>(weapons.gameObject, ("options", options), ("enterButton", Build.Button("Enter", weapons, "Войти в подземелье", 0f, -200f)),
            ("descriptionText", Build.Text("WeaponDescription", weapons, "", 0f, -120f)), ("canvasGroup", weapons.gameObject.AddComponent<CanvasGroup>()),
            ("player", player));

        RectTransform chestUi = Build.Ui("ChestUI", canvas, 0f, 0f, 600f, 500f);
        RectTransform chestCard = Build.Ui("ChestCard", chestUi, 0f, 40f, 200f, 280f);
        chestCard.gameObject.AddComponent<InheritanceTooltipTrigger>();
        ChestSkillCardView cardView = Build.Add<ChestSkillCardView>(chestCard.gameObject, ("icon", chestCard.gameObject.AddComponent<Image>()),
            ("skillNameText", Build.Text("Name", chestCard, "", 0f, 80f)), ("categoryText", Build.Text("Category", chestCard, "", 0f, -80f)),
            ("cardCanvasGroup", chestCard.gameObject.AddComponent<CanvasGroup>()));
        // The chest window offers Take and Replace, plus labels for an empty skill pool and for
        // full slots.
        Build.Add<ChestUI>(chestUi.gameObject, ("canvasGroup", chestUi.gameObject.AddComponent<CanvasGroup>()), ("cardView", cardView),
            ("takeButton", Build.Button("Take", chestUi, "Взять", -100f, -200f)), ("replaceButton", Build.Button("Replace", chestUi, "Заменить", 100f, -200f)),
            ("noMoreLabel", Build.Text("NoMoreLabel", chestUi, "Других навыков больше нет", 0f, -140f)),
            ("noSlotsLabel", Build.Text("NoSlotsLabel", chestUi, "Нет свободных слотов", 0f, -160f)));

        RectTransform shop = Build.Ui("HealShop", canvas, 0f, 0f, 400f, 300f);
        Build.Text("ShopTitle", shop, "Лекарь: 10 монет за 1 HP", 0f, 120f);
        // Plus and minus sit either side of the amount label, 40 wide; Heal and Close share the
        // bottom row.
        Build.Add<HealShopUI>(shop.gameObject, ("panelGroup", shop.gameObject.AddComponent<CanvasGroup>()),
            ("currencyLabel", Build.Text("CurrencyLabel", shop, "", 0f, 80f)), ("hpAmountLabel", Build.Text("HealAmount", shop, "", 0f, 20f)),
            ("totalCostLabel", Build.Text("TotalCost", shop, "", 0f, -20f)), ("plusButton", Build.Button("Plus", shop, "+", 80f, 20f, 40f)),
            ("minusButton", Build.Button("Minus", shop, "-", -80f, 20f, 40f)), ("confirmButton", Build.Button("Heal", shop, "Лечить", -80f, -100f)),
            ("closeButton", Build.Button("CloseShop", shop, "Закрыть", 80f, -100f)));
    }

    private static WeaponSelectMenuUI.WeaponOption WeaponOption(Transform parent, string name, string label, float x, WeaponData weapon,
        GameObject model, string description)
    {
        // Each option's button is 250 by 200 at y 60, and its highlight is a child of the button.
        Button button = Build.Button(name, parent, label, x, 60f, 250f, 200f);
        return new WeaponSelectMenuUI.WeaponOption
        {
            weaponData = weapon, description = description, weaponModelObject = model, cardButton = button,
            selectedHighlight = Build.Ui("Highlight", button.transform).gameObject,
        };
    }
}

/*
 * Tests New Game, the world reset after a lost fight, and Esc-save with Continue.
 * OpenEverythingAndBeatTheGoblin uses the E-interactions along the corridor in order: the key
 * chest at z 5, the skill chest at 11, the door at 17 and the chains at 23. The key has to come
 * before the door. The Goblin fight follows, so there is state to reset or restore.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>New game (J1, J4), the world reset after a death (J4, J12) and save-and-continue (J2, J14).</summary>
public class SaveTests : GameTest
{
    /// <summary>Takes the key, the chest's skill, opens the door and pulls the chains, then beats the Goblin.</summary>
    private void OpenEverythingAndBeatTheGoblin()
    {
        WalkTo(5f);
        // Each E is followed by a wait so that the interaction's animation or panel finishes
        // before the next walk.
        Play("key e\nwait 0.5");
        WalkTo(11f);
        Play("key e\nwait 2\nclick Take\nwait 1");
        WalkTo(17f);
        Play("key e\nwait 1");
        WalkTo(23f);
        Play("key e\nwait 1");
        BeatGoblin();
    }

    [Fact]
    public void NewGameClearsTheSavePlaysTheIntroAndEnterStartsWithTheChosenWeapon()
    {
        GameSaveSystem.Save(new SaveData());
        Assert.Contains("scene: Intro", Play("click NewGame\nwait 0.5\nshow"));
        Assert.False(GameSaveSystem.HasSave);

        string screen = Play("wait 3.1\nshow");
        Assert.Contains("scene: Dungeon", screen);
        Assert.Contains("button Sword [Меч]", screen);
        Assert.Contains("button Axe [Топор]", screen);
        // Enter stays hidden and movement stays off until a weapon is picked.
        Assert.DoesNotContain("button Enter", screen);
        Assert.False(Find<ThirdPersonController>().enabled);

        // Picking Sword and then Axe leaves the Axe chosen: the last pick wins.
        screen = Play("click Sword\nclick Axe\nshow");
        Assert.Contains("text WeaponDescription: Топор:", screen);
        Assert.Contains("button Enter [Войти в подземелье]", screen);
        Assert.True(Named<Transform>("AxeModel").gameObject.activeSelf);
        Assert.Null(Named<Transform>("SwordModel")); // only active objects are found

        Assert.DoesNotContain("WeaponTitle", Play("click Enter\nwait 1\nshow"));
        Assert.Same(GameAssets.Axe, Player.weapon);
        // The Axe starts the player at 120 HP.
        Assert.Equal(120, Player.currentHP);
        Assert.True(Find<ThirdPersonController>().enabled);
    }

    [Fact]
    public void AfterALostFightTheInheritanceAndWeaponSelectResetTheWorld()
    {
        StartNewGame();
        OpenEverythingAndBeatTheGoblin();
        WalkTo(42f);
        DragonBattleEntity dragon = Named<DragonBattleEntity>("Dragon");
        Assert.True(Find<BattleManager>().IsBattleActive);
        // The six-round cap stops the loop should the player survive; the assert below would then
        // fail.
        for (int round = 0; round < 6 && Player.IsAlive; round++) PlayRound(1, 2, 5);
        Assert.False(Player.IsAlive);
        int dragonHP = dragon.currentHP;
        // The dragon is hurt but alive, and the reset must keep this value.
        Assert.InRange(dragonHP, 1, 399);

        Assert.Contains("button SkillChoice(Clone)", Play("wait 2.5\nshow"));
        // Once confirmed, the inheritance's Confirm cannot be pressed again.
        Assert.Contains("button InheritConfirm [Подтвердить] (cannot be pressed)", Play("click SkillChoice(Clone)\nclick InheritConfirm\nwait 0.2\nshow"));
        Assert.Contains("button Axe [Топор]", Play("wait 0.8\nshow"));
        Play("click Axe\nclick Enter\nwait 1");

        // The reset restores the Goblin's zone, closes the chest and the door, puts the player
        // back at the origin with full HP and enables movement. It keeps the dragon's wounds and
        // the key.
        Assert.NotNull(Named<BattleZone>("GoblinZone"));
        Assert.False(Named<ChestInteractable>("Chest").IsOpened);
        Assert.False(Named<DoorInteractable>("Door").IsOpen);
        Assert.True(Vector3.Distance(Vector3.zero, Player.transform.position) < 0.01f);
        Assert.Same(GameAssets.Axe, Player.weapon);
        Assert.Equal(Player.EffectiveMaxHP, Player.currentHP);
        Assert.True(Find<ThirdPersonController>().enabled);
        Assert.Equal(dragonHP, dragon.currentHP);
        Assert.True(KeyStorage.HasKey);

        WalkTo(23f);
        // The chains can be pulled again after the reset.
        Assert.Contains("text ChainHint: [E] Потянуть цепи", Play("show"));
    }

    [Fact]
    public void EscSavesAndContinueRestoresTheRun()
    {
        // With no save yet, Continue is disabled.
        Assert.Contains("button Continue [Продолжить] (cannot be pressed)", Play("show"));
        StartNewGame("Axe");
        OpenEverythingAndBeatTheGoblin();
        WalkTo(34f);
        Named<DragonBattleEntity>("Dragon").currentHP = 250; // as an earlier fight with it would leave it
        Vector3 position = Player.transform.position;
        int hp = Player.currentHP;
        string[] skills = Player.skillLoadout.GetAll().Select(s => s.name).ToArray();
        WeaponUpgradeTracker tracker = WeaponUpgradeTracker.Instance;
        int[] bonuses = { tracker.BonusDamage, tracker.BonusDefence, tracker.BonusMaxHP, tracker.BonusMaxStamina, tracker.BonusStaminaRegen };
        Assert.Single(skills);
        // After one confirmed upgrade, exactly one of the five bonuses is nonzero.
        Assert.Equal(4, bonuses.Count(b => b == 0));

        string menu = Play("key escape\nwait 0.5\nshow");
        Assert.Contains("scene: MainMenu", menu);
        // The "\n" right after the label means no "(cannot be pressed)" suffix follows, so
        // Continue is enabled; the "\r" is removed first so that this holds for either line
        // ending.
        Assert.Contains("button Continue [Продолжить]\n", menu.Replace("\r", ""));

        KeyStorage.HasKey = false; // as a fresh start of the game would have it
        Assert.Contains("scene: Dungeon", Play("click Continue\nwait 1\nshow"));
        // The tracker is read again so that the checks use the instance that exists after loading.
        tracker = WeaponUpgradeTracker.Instance;
        Assert.True(Vector3.Distance(position, Player.transform.position) < 0.01f);
        Assert.Equal(hp, Player.currentHP);
        Assert.Same(GameAssets.Axe, Player.weapon);
        Assert.Equal(50, CurrencyStorage.Instance.Amount);
        Assert.Equal(bonuses, new[] { tracker.BonusDamage, tracker.BonusDefence, tracker.BonusMaxHP, tracker.BonusMaxStamina, tracker.BonusStaminaRegen });
        Assert.Equal(skills, Player.skillLoadout.GetAll().Select(s => s.name));
        Assert.True(Named<ChestInteractable>("Chest").IsOpened);
        Assert.True(Named<DoorInteractable>("Door").IsOpen);
        Assert.True(KeyStorage.HasKey);
        Assert.True(Named<WorldObjectToggle>("Bridge").IsActivated);
        Assert.True(Named<Transform>("BridgeDeck").gameObject.activeSelf);
        // The resetter's first battle zone stays inactive after loading.
        Assert.False(Find<WorldResetter>().battleZones[0].gameObject.activeSelf);
        Assert.Equal(250, Named<DragonBattleEntity>("Dragon").currentHP);
    }
}

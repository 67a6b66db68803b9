/*
 * Tests the battle's inventory panel, the card and skill tooltips, and the dragon fight.
 * TakeChestSkillAndFight opens the chest at z 11, takes its one skill and enters the Goblin fight.
 * Texts walks the hierarchy depth-first and puts each object's TMP_Text text before its
 * children's, which fixes the order the tooltip and panel assertions expect.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>The battle's inventory panel (J15), the tooltips (J16) and the dragon (J17).</summary>
public class BattleUiTests : GameTest
{
    /// <summary>Takes the chest's skill, then walks into the goblin's fight; returns the skill.</summary>
    private SkillData TakeChestSkillAndFight()
    {
        StartNewGame();
        WalkTo(11f);
        Play("key e\nwait 1.5\nclick Take\nwait 0.5");
        // Single throws unless the loadout holds exactly one skill, so this relies on a new game
        // starting with an empty loadout.
        SkillData skill = Player.skillLoadout.GetAll().Single();
        WalkTo(30f);
        Play("wait 1");
        return skill;
    }

    /// <summary>The texts under an object, in hierarchy order.</summary>
    private static string[] Texts(Transform root) => Enumerable.Range(0, root.childCount).Select(root.GetChild)
        .SelectMany(child => new[] { child.GetComponent<TMP_Text>()?.text }.Where(t => t != null).Concat(Texts(child))).ToArray();

    [Fact]
    public void InventoryButtonSlidesInThePanelListingTheEquippedSkills()
    {
        SkillData skill = TakeChestSkillAndFight();
        // The panel object exists only after the button is clicked, so Find returns null here.
        Assert.Null(Find<BattleInventoryPanel>());

        Play("click Inventory\nwait 0.4");
        BattleInventoryPanel panel = Find<BattleInventoryPanel>();
        // After 0.4 s the slide-in has finished at x = -760, checked to one decimal place.
        Assert.Equal(-760f, panel.panel.anchoredPosition.x, 1);
        Assert.Equal(new[] { skill.skillName, skill.IsActive ? "Акт." : "Пас." },
            Texts(panel.skillContainer));

        Play("click Inventory\nwait 0.1");
        // 0.1 s into closing, the panel has moved past -770 but not beyond -1200, so it slides out
        // instead of vanishing; 0.3 s later it is destroyed.
        Assert.InRange(panel.panel.anchoredPosition.x, -1200f, -770f);
        Play("wait 0.3");
        Assert.Null(Find<BattleInventoryPanel>());
    }

    [Fact]
    public void HoveringACardShowsItsDescriptionAfterADelayAndASkillCardItsNameCategoryAndDescription()
    {
        SkillData skill = TakeChestSkillAndFight();

        Play("hover Card(Clone)\nwait 0.5");
        // After 0.5 s of hovering there is no tooltip yet, and by 1.1 s there is one, so the delay
        // falls between those two times.
        Assert.Null(Find<CardTooltip>());
        Play("wait 0.6");
        Assert.Equal(new[] { GameAssets.Cards[CardType.Attack].description }, Texts(Find<CardTooltip>().transform));
        Play("leave Card(Clone)");
        Assert.Null(Find<CardTooltip>());

        Play("click Inventory\nwait 0.4\nhover SkillCard(Clone)\nwait 0.9");
        Assert.Equal(new[] { skill.skillName, skill.IsActive ? "Активный" : "Пассивный", skill.description }, Texts(Find<InheritanceTooltip>().transform));
    }

    [Fact]
    public void BossMusicReplacesTheAmbienceAndTheDragonBreathesFireAndKeepsItsWoundsForTheNextFight()
    {
        StartNewGame();
        BeatGoblin();
        AudioSource ambient = Named<AudioSource>("AmbientMusic"), boss = Named<AudioSource>("BossMusic");
        Assert.NotEmpty(ambient.Sounding);
        WalkTo(37f);
        // Reaching z 37 disables the ambient source, and the boss source plays only its theme.
        Assert.False(ambient.isActiveAndEnabled);
        Assert.Equal("boss_theme", boss.Sounding.Single().name);

        DragonBattleEntity dragon = Named<DragonBattleEntity>("Dragon");
        ParticleSystem fire = dragon.GetComponent<DragonEffectsEmitter>().fire;
        AudioSource roar = dragon.GetComponent<AudioSource>();
        WalkTo(42f);
        Play("wait 1\nclick Card(Clone)\nclick Card(Clone)#2\nclick Card(Clone)#5\nclick Confirm");
        Assert.True(Within(10f, () => fire.isPlaying && roar.Sounding.Any(c => c.name == "dragon_fire")), "the dragon never breathed fire");
        // Within 20 s the dragon kills the player and the battle ends.
        Assert.True(Within(20f, () => !Player.IsAlive && !Find<BattleManager>().IsBattleActive));
        int wounded = dragon.currentHP;
        // The dragon is hurt but not dead, so there is a value of its own to carry into the next
        // fight.
        Assert.InRange(wounded, 1, dragon.EffectiveMaxHP - 1);

        Play("wait 3\nclick Sword\nclick Enter\nwait 1"); // the weapon select after the defeat, and the run starts over
        BeatGoblin();
        WalkTo(42f);
        // In the new run the dragon starts the fight at the HP it was left with, not at its
        // maximum.
        Assert.Contains($"text EnemyHPText: {wounded}", Play("wait 1\nshow"));
    }
}

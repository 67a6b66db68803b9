/*
 * A skill that is still locked cannot be equipped. Once unlocked it equips into the player's
 * loadout, and its card is dealt in the Goblin fight.
 */
using Xunit;

/// <summary>J21: SkillManager unlocks skills and equips them into the player's loadout.</summary>
public class SkillManagerTests : GameTest
{
    [Fact]
    public void AnUnlockedSkillIsEquippedAndItsCardDealtInBattleWhileALockedOneIsRefused()
    {
        StartNewGame();
        SkillManager skills = Find<SkillManager>();

        Assert.False(skills.TryEquip(GameAssets.Whirlwind));
        skills.UnlockSkill(GameAssets.Whirlwind);
        Assert.True(skills.TryEquip(GameAssets.Whirlwind));
        Assert.True(Player.skillLoadout.IsEquipped(GameAssets.Whirlwind));

        WalkTo(30f);
        // The card's label in the shown hand reads the skill's name and 30.
        Assert.Contains("[Вихрь | 30]", Play("wait 1\nshow"));
    }
}

using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The battle's rules (J9) and the passives (J10), in the Goblin fight as the host builds it.</summary>
public class RulesTests : GameTest
{
    private EnemyBattleEntity Goblin => Named<EnemyBattleEntity>("Goblin");

    /// <summary>The round's enemy plan, set on the enemy's own list after the round was planned.</summary>
    private static void SetPlan(EnemyBattleEntity enemy, params CardType[] cards)
    {
        // Cleared first, since the list still holds the plan the enemy made for itself.
        enemy.selectedCards.Clear();
        enemy.selectedCards.AddRange(cards.Select(c => GameAssets.Cards[c]));
    }

    private bool ConfirmPressable() =>
        !Play("show").Split('\n').Single(l => l.StartsWith("button Confirm ")).EndsWith("(cannot be pressed)");

    [Fact]
    public void EquippedPassivesChangeTheNumbersTheyName()
    {
        StartNewGame();
        Player.skillLoadout.Equip(GameAssets.Fury);
        Player.skillLoadout.Equip(GameAssets.IronSkin);
        Player.skillLoadout.Equip(GameAssets.Endurance);
        WalkTo(30f);
        Assert.Contains("slider PlayerStamina 120 (0..120)", Play("show"));

        SetPlan(Goblin, CardType.Attack);
        PlayRound(1, 5, 6);

        string screen = Play("show");
        Assert.Contains("text EnemyHPText: 35", screen); // Fury: 20 x 1.25
        Assert.Contains("text PlayerHPText: 97", screen); // IronSkin: 8 - (2 + 3)
    }

    [Fact]
    public void AtMostThreeCardsWithinStaminaAndConfirmWhenThreeOrNothingLeftAffordable()
    {
        StartNewGame();
        WalkTo(30f);
        // With 45 stamina, the first two cards cost 40 and the Block at 10 no longer fits.
        Player.currentStamina = 45;
        Play("click Card(Clone)#1\nclick Card(Clone)#2\nclick Card(Clone)#5");
        Assert.Equal(2, Player.selectedCards.Count); // the Block costs 10, 5 are left
        Assert.Equal(40, Player.SelectedStaminaCost());
        // Only two cards are picked, yet Confirm is allowed because nothing left is affordable.
        Assert.True(ConfirmPressable());

        Play("click Card(Clone)#2");
        Assert.Single(Player.selectedCards);
        // With one card picked and others still affordable, Confirm stays off.
        Assert.False(ConfirmPressable());

        Player.currentStamina = 100;
        Play("click Card(Clone)#6\nclick Card(Clone)#3\nclick Card(Clone)#4");
        // Cards are kept in the order they were clicked.
        Assert.Equal(new[] { CardType.Attack, CardType.Feint, CardType.Dodge }, Player.selectedCards.Select(c => c.Data.cardType));
        Assert.True(ConfirmPressable());
    }

    [Fact]
    public void PlayerHpCarriesIntoTheNextFightCappedAtTheMaximum()
    {
        StartNewGame();
        Player.currentHP = 37;
        WalkTo(30f);
        Assert.Contains("text PlayerHPText: 37", Play("show"));

        Player.currentHP = 500;
        Player.Initialize(new BattleEventBus());
        // Initialize caps HP above the maximum at the maximum.
        Assert.Equal(100, Player.currentHP);
        Player.currentHP = 0;
        Player.Initialize(new BattleEventBus());
        // Zero HP, a dead player, comes back full.
        Assert.Equal(100, Player.currentHP);
    }

    [Fact]
    public void ABlockLowersTheSameStepsAttackAndASideWithoutACardLosesTheStep()
    {
        StartNewGame();
        WalkTo(30f);

        // Step 1: the Attack meets the Goblin's Block (20 - 8); step 2: the Block meets its Attack (8 - 2 - 8, at least 1).
        SetPlan(Goblin, CardType.Block, CardType.Attack);
        PlayRound(1, 5, 6);
        // 60 - 12 = 48 for the Goblin, and 100 - 1 = 99 for the player.
        Assert.Equal(48, Goblin.currentHP);
        Assert.Equal(99, Player.currentHP);

        // The Goblin can afford nothing: both Attacks land in full.
        Goblin.currentStamina = 0;
        // With no stamina the plan comes out empty.
        Goblin.PlanRound(3);
        Assert.Empty(Goblin.selectedCards);
        PlayRound(1, 2, 6);
        // 48 - 2 × 20 = 8.
        Assert.Equal(8, Goblin.currentHP);

        // The player can afford one Dodge only, and may confirm it; the Goblin's second Attack meets no card.
        SetPlan(Goblin, CardType.Attack, CardType.Attack);
        Player.currentStamina = 15;
        PlayRound(3);
        // The Dodge meets the first Attack. The second lands as 8 - 2 = 6, so 99 becomes 93.
        Assert.Equal(93, Player.currentHP);
        Assert.Equal(8, Goblin.currentHP);
    }
}

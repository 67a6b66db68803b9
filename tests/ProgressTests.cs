/*
 * Tests what a won fight pays, the three upgrade cards and their selection, the heal shop's
 * limits, the upgrade generator's pity rules and the wallet's Spend. Stats and Colours tie the
 * text printed on an upgrade card to the player's effective numbers and to the card's tint.
 * Upgrade rolls depend on the seed 7 that GameTest sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>What a won fight brings (J11) and the heal shop (J13), with their rules.</summary>
public class ProgressTests : GameTest
{
    /// <summary>
    /// Maps each stat name as printed on an upgrade card to a reading of the player's effective
    /// value, so a card's "+N" can be checked against the player before and after.
    /// </summary>
    private static readonly Dictionary<string, Func<PlayerBattleEntity, int>> Stats = new Dictionary<string, Func<PlayerBattleEntity, int>>
    {
        ["Health"] = p => p.EffectiveMaxHP, ["Damage"] = p => p.EffectiveWeaponDamage, ["Defence"] = p => p.EffectiveDefence,
        ["Stamina"] = p => p.EffectiveMaxStamina, ["Stamina Regen"] = p => p.EffectiveStaminaRegen,
    };

    /// <summary>
    /// The tint an upgrade card's Image must have for each rarity word printed on it.
    /// </summary>
    private static readonly Dictionary<string, Color> Colours = new Dictionary<string, Color>
    {
        ["Common"] = new Color(0.82f, 0.82f, 0.82f), ["Rare"] = new Color(0.28f, 0.6f, 1f), ["Epic"] = new Color(1f, 0.82f, 0.10f),
    };

    [Fact]
    public void WinningPaysTheRewardAndTheUpgradeClickedTwiceShowsInTheNextFight()
    {
        StartNewGame();
        WalkTo(30f);
        for (int round = 0; round < 6 && Named<EnemyBattleEntity>("Goblin").IsAlive; round++) PlayRound(1, 2, 5);
        // The 50 coins come from this one win alone, because a new game's wallet starts empty.
        Assert.Equal(50, CurrencyStorage.Instance.Amount);

        // The groups are the slot digit, the stat name, the bonus and the rarity word; "button
        // Upgrade2 [Damage +2 | Common]" gives 2, Damage, 2 and Common.
        MatchCollection cards = Regex.Matches(Play("wait 0.5\nshow"), @"button Upgrade(\d) \[(.+) \+(\d+) \| (Common|Rare|Epic)\]");
        Assert.Equal(new[] { "1", "2", "3" }, cards.Select(m => m.Groups[1].Value));
        Assert.Equal(3, cards.Select(m => m.Groups[2].Value).Distinct().Count());
        foreach (Match card in cards)
            Assert.Equal(Colours[card.Groups[4].Value], Named<Image>("Upgrade" + card.Groups[1].Value).color);

        string stat = cards[1].Groups[2].Value;
        int value = int.Parse(cards[1].Groups[3].Value);
        int before = Stats[stat](Player);
        // The card's first child is an overlay whose activeSelf shows that the card is selected.
        GameObject overlay = Named<WeaponUpgradeCardUI>("Upgrade2").transform.GetChild(0).gameObject;
        Assert.False(overlay.activeSelf);
        Play("click Upgrade2");
        Assert.True(overlay.activeSelf);
        // The first click only selects the card; the player's stat does not change yet.
        Assert.Equal(before, Stats[stat](Player));

        // A second click on the same card confirms it and closes the panel.
        Assert.DoesNotContain("UpgradeTitle", Play("click Upgrade2\nwait 0.5\nshow"));
        Assert.False(Find<BattleManager>().IsBattleActive);
        WalkTo(42f);
        Assert.True(Find<BattleManager>().IsBattleActive);
        // The bonus shows in the next fight, which starts at z 42.
        Assert.Equal(before + value, Stats[stat](Player));
    }

    [Fact]
    public void HealShopOpensWhenHurtAndHealsTenCoinsAnHpNoFurtherThanTheCurrencyPays()
    {
        StartNewGame();
        Assert.DoesNotContain("ShopTitle", Play("key r\nwait 0.5\nshow"));
        BeatGoblin();
        int hp = Player.currentHP;
        // More than 5 HP must be missing, so that the limit of 5 the shop reaches below comes from
        // the money and not from the maximum HP.
        Assert.True(Player.EffectiveMaxHP - hp > 5);

        Assert.Contains("text ShopTitle", Play("key r\nwait 0.5\nshow"));
        // R toggles the shop, so a second press closes it.
        Assert.DoesNotContain("ShopTitle", Play("key r\nwait 0.5\nshow"));
        // Six clicks on Plus stop at 5: 50 coins at 10 coins an HP pay for five, after which Plus
        // is disabled.
        string shop = Play("key r\nwait 0.5" + string.Concat(Enumerable.Repeat("\nclick Plus", 6)) + "\nshow");
        Assert.Contains("text CurrencyLabel: Валюта: 50", shop);
        Assert.Contains("text HealAmount: 5", shop);
        Assert.Contains("button Plus [+] (cannot be pressed)", shop);
        // Minus brings it down to 4 HP, which costs 4 × 10 = 40.
        Assert.Contains("text TotalCost: Стоимость: 40", Play("click Minus\nshow"));

        Assert.DoesNotContain("ShopTitle", Play("click Heal\nwait 0.5\nshow"));
        Assert.Equal(hp + 4, Player.currentHP);
        // 50 - 40 = 10 coins remain.
        Assert.Equal(10, CurrencyStorage.Instance.Amount);

        // The reopened shop starts at 0 again, so one Plus heals the last HP for the last 10
        // coins, and with 0 coins left the third opening cannot heal at all.
        shop = Play("key r\nwait 0.5\nclick Plus\nclick Heal\nwait 0.5\nkey r\nwait 0.5\nclick Heal\nshow");
        Assert.Equal(hp + 5, Player.currentHP);
        Assert.Equal(0, CurrencyStorage.Instance.Amount);
        Assert.Contains("button Heal [Лечить] (cannot be pressed)", shop);
    }

    [Fact]
    public void OffersHaveThreeDifferentStatsRarerOnesAreWorthMoreAndALongDryRunEndsInGold()
    {
        StartNewGame();
        WeaponUpgradeTracker tracker = WeaponUpgradeTracker.Instance;
        // Forty battles without a Blue or a Gold push the pity counters far enough that every card
        // in the offer is Gold.
        for (int battle = 0; battle < 40; battle++) tracker.RecordBattle(false, false);
        WeaponUpgrade[] offer = WeaponUpgradeGenerator.Generate(tracker.BattlesWithoutBlue, tracker.BattlesWithoutGold, tracker.goldChance, tracker.blueChance);
        Assert.All(offer, u => Assert.Equal(UpgradeRarity.Gold, u.rarity));
        tracker.RecordBattle(true, true);
        // A battle that gives both rarities resets both counters.
        Assert.Equal((0, 0), (tracker.BattlesWithoutBlue, tracker.BattlesWithoutGold));

        // No chance but by pity: (0, 0) gives White, a dry run of Blue gives Blue, of Gold gives Gold.
        WeaponUpgrade[][] offers = Enumerable.Range(0, 60)
            .Select(i => WeaponUpgradeGenerator.Generate(i % 3 == 1 ? 100 : 0, i % 3 == 2 ? 100 : 0, 0f, 0f)).ToArray();
        // In each of the 60 offers, the three cards have three different stats.
        Assert.All(offers, o => Assert.Equal(3, o.Select(u => u.stat).Distinct().Count()));
        Assert.All(offers.Where((o, i) => i % 3 == 0).SelectMany(o => o), u => Assert.Equal(UpgradeRarity.White, u.rarity));
        // Single throws if one stat and rarity ever came with two values, so each pair has one
        // fixed value. A pair that never appeared in the 60 offers fails below with a missing key.
        var value = offers.SelectMany(o => o).GroupBy(u => (u.stat, u.rarity)).ToDictionary(g => g.Key, g => g.Select(u => u.value).Distinct().Single());
        Assert.Equal(15, value[(UpgradeStat.MaxHP, UpgradeRarity.White)]);
        Assert.Equal(2, value[(UpgradeStat.Damage, UpgradeRarity.White)]);
        Assert.Equal(1, value[(UpgradeStat.StaminaRegen, UpgradeRarity.White)]);
        foreach (UpgradeStat stat in Enum.GetValues<UpgradeStat>())
        {
            Assert.True(value[(stat, UpgradeRarity.White)] < value[(stat, UpgradeRarity.Blue)], $"{stat}: Blue above White");
            Assert.True(value[(stat, UpgradeRarity.Blue)] < value[(stat, UpgradeRarity.Gold)], $"{stat}: Gold above Blue");
        }
    }

    [Fact]
    public void SpendTakesOnlyWhatThereIs()
    {
        StartNewGame();
        CurrencyStorage wallet = CurrencyStorage.Instance;
        wallet.Add(30);
        // A spend larger than the balance is refused and takes nothing; spending the exact balance
        // is allowed and leaves 0.
        Assert.False(wallet.Spend(40));
        Assert.Equal(30, wallet.Amount);
        Assert.True(wallet.Spend(30));
        Assert.Equal(0, wallet.Amount);
    }
}

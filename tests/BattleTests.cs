/*
 * Walking to z 30 starts the Goblin fight. The test checks the first round's labels and that two
 * queued reactions keep the player busy, then plays cards 1, 2 and 5 each round until the Goblin
 * dies and the victory label shows.
 */
using UnityEngine;
using Xunit;

public class BattleTests : GameTest
{
    [Fact]
    public void WalkingIntoTheGoblinZoneStartsAFightThatRunsRoundsUntilTheGoblinFalls()
    {
        StartNewGame();
        WalkTo(30f);
        BattleManager battle = Find<BattleManager>();
        EnemyBattleEntity goblin = Named<EnemyBattleEntity>("Goblin");
        Assert.True(battle.IsBattleActive);

        string screen = Play("wait 1\nshow");
        Assert.Contains("text RoundLabel: Раунд 1", screen);
        Assert.Contains("button Confirm [Подтвердить] (cannot be pressed)", screen);

        // a reaction queued behind another keeps the entity busy until it has played too
        BattleAnimationSignal signal = Player.GetAnimationSignal();
        Player.PlayReactiveAnimation("Hit");
        Player.PlayReactiveAnimation("Hit");
        Play("wait 0.5");
        // Half a second in, the second Hit has not finished yet.
        Assert.False(signal.IsIdle);
        Assert.True(Within(1f, () => signal.IsIdle));

        // The cap of six rounds stops the loop if the Goblin survives, and the assert below then
        // fails.
        for (int round = 0; round < 6 && goblin.IsAlive; round++) PlayRound(1, 2, 5);

        Assert.False(goblin.IsAlive);
        Assert.Contains("text ResultLabel: Победа!", Play("show"));
    }
}

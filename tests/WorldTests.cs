/*
 * Tests movement and the camera, the skill chest's draws, the key and the door, and the chains
 * that raise the bridge. Each test starts a new game and walks with w or s, where one second of
 * holding moves 4 units. It then reads the screen dump or the objects' transforms.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Walking the corridor (J5), the skill chest (J6), the key and the door (J7), the chains (J8).</summary>
public class WorldTests : GameTest
{
    [Fact]
    public void WKeyWalksTheMouseTurnsTheCameraTheFloorHoldsAndTheCameraFollows()
    {
        StartNewGame();
        Transform player = Player.transform, camera = Find<Camera>().transform;

        Play("hold w 1");
        // One second of w moves 4 units along z and keeps the player on the floor at y 0.
        Assert.Equal(4f, player.position.z, 1);
        Assert.Equal(0f, player.position.y, 2);
        // The camera follows 4 units behind the player.
        Assert.Equal(player.position.z - 4f, camera.position.z, 1);

        Play("mouse 600 0\nwait 0.5"); // 0.15 degrees a pixel: a quarter turn to the right
        Assert.Equal(90f, camera.eulerAngles.y, 0);
        Assert.Equal(90f, player.eulerAngles.y, 0);

        Play("hold w 1");
        // After the quarter turn, w moves along +x, and the camera trails 4 units behind on that
        // axis.
        Assert.Equal(4f, player.position.x, 1);
        Assert.Equal(player.position.x - 4f, camera.position.x, 1);

        Play("hold w 1"); // over the floor's edge at x = 5
        Assert.True(player.position.y < -1f, $"player at {player.position}");
    }

    [Fact]
    public void ChestShowsItsHintInRangeEOpensItReplaceDrawsEachSkillOnceAndTakeEquipsTheLast()
    {
        StartNewGame();
        Assert.DoesNotContain("ChestHint", Play("show"));
        WalkTo(11f);
        Assert.Contains("text ChestHint: [E] Открыть", Play("show"));

        Play("key e\nwait 1.5");
        ChestSkillCardView card = Find<ChestSkillCardView>();
        var drawn = new List<string> { card.skillNameText.text };
        // The first draw plus Length - 1 replacements comes to one draw per skill, and the sorted
        // comparison below proves that no skill came twice.
        for (int i = 1; i < GameAssets.AllSkills.Length; i++)
        {
            Play("click Replace\nwait 1");
            drawn.Add(card.skillNameText.text);
        }
        Assert.Equal(GameAssets.AllSkills.Select(s => s.skillName).OrderBy(n => n), drawn.OrderBy(n => n));
        string screen = Play("show");
        Assert.Contains("text NoMoreLabel: Других навыков больше нет", screen);
        // With every skill drawn, Replace is disabled and a label says so.
        Assert.Contains("button Replace [Заменить] (cannot be pressed)", screen);

        Play("click Take\nwait 0.5");
        // Take equips the skill last shown, and the Take button goes away.
        Assert.Equal(new[] { drawn[^1] }, Player.skillLoadout.GetAll().Select(s => s.skillName));
        Assert.DoesNotContain("button Take", Play("show"));
    }

    [Fact]
    public void DoorNeedsTheKeyFromTheKeyChestThenOpensWithE()
    {
        StartNewGame();
        DoorInteractable door = Find<DoorInteractable>();
        WalkTo(17f);
        Assert.Contains("text NoKeyHint: Нужен ключ", Play("show"));
        Play("key e\nwait 0.5");
        // E with no key leaves the door shut.
        Assert.False(door.IsOpen);

        Play("hold s 3"); // back to the key chest at z 5
        Assert.Contains("text KeyHint: [E] Взять ключ", Play("show"));
        Play("key e");
        Assert.True(KeyStorage.HasKey);

        WalkTo(17f);
        Assert.Contains("text DoorHint: [E] Открыть дверь", Play("show"));
        Play("key e\nwait 0.6");
        Assert.True(door.IsOpen);
        // The opened leaf stands turned 90 degrees about y.
        Assert.Equal(90f, Named<Transform>("DoorLeaf").localEulerAngles.y, 1);
    }

    [Fact]
    public void ChainsPlayTheTimelineActivateTheBridgeAndShakeTheCameraAfterTheDelay()
    {
        StartNewGame();
        WalkTo(23f);
        Transform camera = Find<Camera>().transform, chain = Named<Transform>("Chain");
        WorldObjectToggle bridge = Named<WorldObjectToggle>("Bridge");
        GameObject chasm = Named<Transform>("Chasm").gameObject;
        // The deck is inactive before the pull, and Named finds only active objects.
        Assert.Null(Named<Transform>("BridgeDeck"));

        Play("key e");
        Assert.True(bridge.IsActivated);
        Assert.NotNull(Named<Transform>("BridgeDeck"));
        // Pulling the chains shows the deck and hides the chasm at once.
        Assert.False(chasm.activeSelf);

        Play("wait 1.3"); // the shake waits 1.5 s: the camera still stands behind the player
        Assert.Equal(0f, camera.position.x, 4);
        // At 1.3 s the chain is partway through its move.
        Assert.InRange(chain.localPosition.y, 0.6f, 2.9f);
        // The shake has to begin between 1.3 s and 1.8 s.
        Assert.True(Within(0.5f, () => Math.Abs(camera.position.x) > 0.01f), "the camera never shook");

        Play("wait 2");
        // By the end the chain rests at y 0.5 and a FallenChain object exists.
        Assert.Equal(0.5f, chain.localPosition.y, 2);
        Assert.NotNull(Named<Transform>("FallenChain"));
    }
}

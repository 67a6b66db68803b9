/*
 * One test plays the menu, then the dungeon, through GameTest's helpers and checks UI and
 * animation sounds, a pulsing material value, the ambient music's fade-in and later fade-out, two
 * flickering lights and a swing heard in battle. OverASecond takes one reading per frame through
 * Within, and Moves asserts that those readings vary and stay in range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>J19: UI and animation-event sounds, the pulsing outline, the ambience's fades, the flickering lights.</summary>
public class AudioLightTests : GameTest
{
    /// <summary>
    /// Named returns null when no AudioSource has that name, so a missing object fails here with a
    /// NullReferenceException rather than an assertion.
    /// </summary>
    private static string[] Sounding(string name) => Named<AudioSource>(name).Sounding.Select(c => c.name).ToArray();

    /// <summary>The values a reading takes over a second of frames.</summary>
    private List<float> OverASecond(Func<float> read)
    {
        var values = new List<float>();
        Within(1f, () =>
        {
            values.Add(read());
            // Returning false keeps Within running the full second, so exactly one value is added
            // per frame.
            return false;
        });
        return values;
    }

    private static void Moves(List<float> values, float low, float high)
    {
        // More than ten distinct values means the reading keeps changing, so a constant value
        // fails even when it is in range.
        Assert.True(values.Distinct().Count() > 10, $"{values.Distinct().Count()} values");
        Assert.All(values, v => Assert.InRange(v, low, high));
    }

    [Fact]
    public void UiAndAnimationsSoundTheOutlinePulsesTheAmbienceFadesAndTheLightsFlicker()
    {
        Play("hover NewGame");
        Assert.Equal(new[] { "ui_hover" }, Sounding("UIAudio"));
        Play("click Settings");
        Assert.Contains("ui_click", Sounding("UIAudio"));
        Material outline = Named<Image>("Settings").material;
        Moves(OverASecond(() => outline.GetFloat(Shader.PropertyToID("_OutlineWidth"))), 1f, 2f);

        StartNewGame();
        AudioSource ambient = Named<AudioSource>("AmbientMusic");
        // Just after the start, the volume sits partway through its fade-in, neither silent nor
        // full.
        Assert.InRange(ambient.volume, 0.05f, 0.95f);
        Play("wait 3");
        Assert.Equal(1f, ambient.volume);
        Assert.Equal(new[] { "ambient_cave" }, Sounding("AmbientMusic"));
        float last = ambient.volume;
        Assert.True(Within(45f, () =>
        {
            // A frame counts only if the volume dropped since the previous frame and lies between
            // 0.3 and 0.7, so a fade-out is caught passing through the middle.
            bool fading = ambient.volume < last && ambient.volume is > 0.3f and < 0.7f;
            last = ambient.volume;
            return fading;
        }), "the ambience never faded out");

        Light torch = Named<Light>("Torch"), brazier = Named<Light>("Brazier");
        Moves(OverASecond(() => torch.intensity), 1.5f, 2f);
        Moves(OverASecond(() => brazier.intensity), 2.6f, 3.4f);

        WalkTo(30f);
        Play("wait 1\nclick Card(Clone)\nclick Card(Clone)#2\nclick Card(Clone)#5\nclick Confirm");
        Assert.True(Within(5f, () => Sounding("PlayerModel").Any(c => c.StartsWith("swing_"))), "no swing was heard");
    }
}

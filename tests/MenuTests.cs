using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>The main menu's settings and hero (J3, J20), and the final scene reached at the exit (J18).</summary>
public class MenuTests : GameTest
{
    [Fact]
    public void SettingsButtonTogglesThePanelWhoseSlidersSetTheMixerInDecibelsAndAreKept()
    {
        Assert.DoesNotContain("slider MasterVolume", Play("show"));
        Assert.Contains("slider MasterVolume", Play("click Settings\nshow"));

        Play("slider MasterVolume 0.5\nslider MusicVolume 0");
        AudioMixer mixer = GameAssets.Mixer;
        Assert.True(mixer.GetFloat("Master", out float master));
        Assert.True(mixer.GetFloat("Music", out float music));
        // At 0.5 the mixer gets 20·log10(0.5) ≈ -6.02 dB.
        Assert.Equal(-6.02f, master, 2);
        // The log of 0 has no value, so 0 maps to the -80 dB floor.
        Assert.Equal(-80f, music);
        Assert.DoesNotContain("slider MasterVolume", Play("click Settings\nshow"));

        // The game is closed and started again: the sliders show what was set.
        Engine.Reset();
        Program.Start();
        string screen = Play("click Settings\nshow");
        Assert.Contains("slider MasterVolume 0.5 (0..1)", screen);
        Assert.Contains("slider MusicVolume 0 (0..1)", screen);
    }

    [Fact]
    public void ClickingTheHeroPlaysItsEasterEgg()
    {
        Animator hero = Named<Animator>("Hero");
        // This point is off the hero, so the click must leave it idle.
        Play("point 200 900\nmouseclick\nwait 0.1");
        Assert.Equal("Idle", hero.CurrentStateName);

        // This point is on the hero.
        Play("point 960 540\nmouseclick\nwait 0.1");
        Assert.Equal("EasterEgg", hero.CurrentStateName);
    }

    [Fact]
    public void WalkingIntoTheExitLoadsTheFinalSceneWhoseVideoReturnsToTheMenu()
    {
        StartNewGame();
        BeatGoblin();
        WalkTo(39f);
        Play("hold d 1.1"); // along the wall, past the dragon's zone
        WalkTo(51f);

        Assert.Contains("scene: Final", Play("show"));
        Assert.Contains("scene: MainMenu", Play("wait 3.5\nshow"));
    }
}

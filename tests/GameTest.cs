using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as `dotnet run --project host` does, from the main menu, with a temporary
/// persistent-data folder, and plays it through the host's command reader as a player would.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A fresh folder for each test, so one test's save or settings never reach another.
    /// </summary>
    private readonly string _dataPath = Path.Combine(Path.GetTempPath(), "dungeon-test-" + Guid.NewGuid().ToString("N"));
    private readonly StringWriter _output = new StringWriter();
    private readonly CommandReader _reader;

    protected GameTest()
    {
        // Set before the engine starts, so persistent data goes into the test's own folder.
        Environment.SetEnvironmentVariable(Application.DataPathVariable, _dataPath);
        // Static state from an earlier test is cleared, and seed 7 makes the draws and enemy plans
        // repeat from run to run.
        Engine.Reset();
        KeyStorage.HasKey = false;
        GameSaveManager.ShouldLoadSave = false;
        WeaponSelectMenuUI.ShowOnNewGame = false;
        UnityEngine.Random.InitState(7);
        Program.Start();
        // TextReader.Null: commands come only through Execute, and all output lands in _output.
        _reader = new CommandReader(TextReader.Null, _output);
    }

    public void Dispose()
    {
        Engine.Reset();
        // The engine is reset before its data folder is deleted recursively.
        if (Directory.Exists(_dataPath)) Directory.Delete(_dataPath, true);
    }

    /// <summary>Types the commands, one a line, and returns what they printed.</summary>
    protected string Play(string commands)
    {
        // Cleared first, so each call returns only what its own commands printed.
        _output.GetStringBuilder().Clear();
        foreach (string line in commands.Split('\n')) _reader.Execute(line);
        return _output.ToString();
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindFirstObjectByType<T>();

    protected static T Named<T>(string name) where T : Component =>
        UnityEngine.Object.FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault(c => c.name == name);

    protected static PlayerBattleEntity Player => Find<PlayerBattleEntity>();

    /// <summary>New Game, the intro, then the weapon select: the weapon is picked and Enter pressed.</summary>
    protected void StartNewGame(string weapon = "Sword") => Play($"click NewGame\nwait 3.6\nclick {weapon}\nclick Enter\nwait 1");

    /// <summary>Walks forward (w) until the player stands at least at z, or a fight stops the walk.</summary>
    protected void WalkTo(float z) => Play($"hold w {Math.Max(0.1f, (z - Player.transform.position.z) / 4f):0.00}");

    /// <summary>Picks the hand's cards at these places (1-based), confirms, and waits out the round.</summary>
    protected void PlayRound(params int[] cards)
    {
        Play(string.Join("\n", cards.Select(c => $"click Card(Clone)#{c}")) + "\nclick Confirm\nwait 0.5");
        BattleManager battle = Find<BattleManager>();
        BattleUI ui = ServiceLocator.Instance.GetService<BattleUI>();
        // Up to 1800 frames. It stops when the fight ends, the next round asks for cards again, or
        // the upgrade panel appears.
        for (int i = 0; i < 1800 && battle.IsBattleActive && ui.phaseLabel.text != "Выберите 3 карты" && !Find<WeaponUpgradePanel>(); i++)
            Engine.Frame();
    }

    /// <summary>Runs frames one at a time for up to that long; true as soon as the condition holds.</summary>
    protected bool Within(float seconds, Func<bool> condition)
    {
        // Each "wait 0" counts as one frame of Engine.FrameTime toward the limit.
        for (float t = 0f; t < seconds; t += Engine.FrameTime)
        {
            Play("wait 0");
            if (condition()) return true;
        }
        return false;
    }

    /// <summary>Walks into the goblin's zone, plays rounds until it falls, then picks and confirms the first upgrade.</summary>
    protected void BeatGoblin()
    {
        WalkTo(30f);
        EnemyBattleEntity goblin = Named<EnemyBattleEntity>("Goblin");
        for (int round = 0; round < 6 && goblin.IsAlive; round++) PlayRound(1, 2, 5);
        // The first click selects the upgrade card and the second applies it.
        Play("wait 0.5\nclick Upgrade1\nclick Upgrade1\nwait 0.5");
    }
}

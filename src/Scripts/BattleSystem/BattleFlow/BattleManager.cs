/*
 * Drives a whole battle from zone trigger to result. StartBattle takes the player out of
 * third-person control, places both entities and the camera, creates a BattleEventBus registered
 * in ServiceLocator, subscribes logger, popups and hit-reaction handlers, and starts BattleLoop.
 * Each round draws the hand, lets the enemy plan, and waits until BattleUI calls OnPlayerConfirmed
 * with a valid selection. It then hands the steps to RoundResolver and regenerates stamina and
 * ticks effects. When a side dies, the loop runs the death or victory path, both ending in
 * EndBattle, which undoes the StartBattle setup.
 */
using System.Collections;
using UnityEngine;

public class BattleManager : MonoBehaviour
{
    [Header("Animators")]
    public RuntimeAnimatorController defaultPlayerAnimator;
    public RuntimeAnimatorController battlePlayerAnimator;

    [Header("Entities")]
    public PlayerBattleEntity playerEntity;
    public GameObject battleUIRoot;

    [Header("Death")]
    [Tooltip("Задержка перед показом меню наследования после смерти игрока (сек)")]
    [SerializeField] private float deathScreenDelay = 2f;

    BattleCamera _battleCamera;
    ThirdPersonController _thirdPersonController;
    Animator _playerAnimator;
    RoundResolver _roundResolver;
    BattleUI _ui;
    BattleZone _activeBattleZone;
    BattleEventBus _bus;
    BattleLogger _logger;
    Coroutine _battleLoopCoroutine;
    InheritanceMenuUI _inheritanceMenu;
    DamagePopupSpawner _popupSpawner;

    /// <summary>
    /// Set by WaitForPlayerSelection and cleared only by OnPlayerConfirmed once the player's
    /// selection passes CanConfirm.
    /// </summary>
    bool _waitingForConfirm;

    void Awake() => ServiceLocator.Instance.RegisterService<BattleManager>(this);

    /// <summary>
    /// Services are looked up in Start so that components registering themselves in Awake are
    /// already present; the third-person controller must be registered, since its Animator is
    /// fetched right away.
    /// </summary>
    void Start()
    {
        _battleCamera = ServiceLocator.Instance.GetService<BattleCamera>();
        _thirdPersonController = ServiceLocator.Instance.GetService<ThirdPersonController>();
        _playerAnimator = _thirdPersonController.GetComponentInChildren<Animator>();
        _roundResolver = ServiceLocator.Instance.GetService<RoundResolver>();
        _ui = ServiceLocator.Instance.GetService<BattleUI>();
        _inheritanceMenu = ServiceLocator.Instance.GetService<InheritanceMenuUI>();

        if (battleUIRoot) battleUIRoot.SetActive(false);

        _ui?.gameObject.SetActive(false);
    }

    void OnDestroy() => ServiceLocator.Instance.UnregisterService<BattleManager>();

    /// <summary>
    /// True from StartBattle until EndBattle clears the loop handle, including when the loop itself
    /// calls EndBattle.
    /// </summary>
    public bool IsBattleActive => _battleLoopCoroutine != null;

    public void StartBattle(BattleZone battleZone)
    {
        _activeBattleZone = battleZone;

        _thirdPersonController.enabled = false;
        _thirdPersonController.transform.SetPositionAndRotation(
            battleZone.playerTransform.position,
            battleZone.playerTransform.rotation);

        // Locomotion parameters are zeroed before the battle controller is swapped in.
        _playerAnimator.SetBool("hasInput", false);
        _playerAnimator.SetFloat("moveX", 0f);
        _playerAnimator.SetFloat("moveY", 0f);
        _playerAnimator.runtimeAnimatorController = battlePlayerAnimator;

        battleZone.enemy.transform.SetPositionAndRotation(
            battleZone.enemyTransform.position,
            battleZone.enemyTransform.rotation);

        _battleCamera.StartTransition(battleZone.cameraTransform);

        battleUIRoot.SetActive(true);
        _ui?.gameObject.SetActive(true);
        _ui?.ResetForNewBattle();
        _ui?.BindPlayer(playerEntity);

        // ── Event bus + loggers ──
        _bus = new BattleEventBus();
        // A new bus per battle is registered before any listener subscribes, so lookups during
        // this battle find the current one; EndBattle unregisters it.
        ServiceLocator.Instance.RegisterService(_bus);

        _logger = ServiceLocator.Instance.GetService<BattleLogger>();
        _popupSpawner = ServiceLocator.Instance.GetService<DamagePopupSpawner>();
        _logger?.StartListening(_bus);
        _popupSpawner?.StartListening(_bus);

        var playerHandler = playerEntity.GetComponent<HitReactionHandler>();
        var enemyHandler = battleZone.enemy.GetComponent<HitReactionHandler>();
        playerHandler?.StartListening(_bus);
        enemyHandler?.StartListening(_bus);

        // Modifiers are reset before Initialize so each battle starts from base stats.
        playerEntity.StatsModifier.Reset();
        battleZone.enemy.StatsModifier.Reset();
        playerEntity.Initialize(_bus);
        battleZone.enemy.Initialize(_bus);

        battleZone.enemy.EnterBattle();

        // The handle doubles as the IsBattleActive flag and lets EndBattle stop the loop.
        _battleLoopCoroutine = StartCoroutine(BattleLoop(battleZone.enemy));
    }

    [ContextMenu("EndBattle")]
    public void EndBattle() => EndBattle(true, true);

    /// <summary>
    /// Stops the loop, relocks the cursor, unsubscribes listeners, cleans up entities and removes
    /// the bus. The death path passes false/false, so the player stays uncontrolled with the battle
    /// animator until ShowInheritanceAfterDeath swaps it after the delay.
    /// </summary>
    public void EndBattle(bool enableController, bool switchAnimator = true)
    {
        if (_battleLoopCoroutine != null)
        {
            // Only the loop coroutine is stopped; other coroutines on this component, such as
            // ShowInheritanceAfterDeath, keep running.
            StopCoroutine(_battleLoopCoroutine);
            _battleLoopCoroutine = null;
        }

        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        _logger?.StopListening();
        _popupSpawner?.StopListening();

        playerEntity.GetComponent<HitReactionHandler>()?.StopListening();
        _activeBattleZone?.enemy.GetComponent<HitReactionHandler>()?.StopListening();

        playerEntity.Cleanup();
        _activeBattleZone?.enemy.Cleanup();
        ServiceLocator.Instance.UnregisterService<BattleEventBus>();

        _ui?.gameObject.SetActive(false);
        battleUIRoot.SetActive(false);

        if (switchAnimator) _playerAnimator.runtimeAnimatorController = defaultPlayerAnimator;

        // The zone object is deactivated, so its trigger cannot start this fight again.
        _activeBattleZone?.gameObject.SetActive(false);

        if (enableController) _thirdPersonController.enabled = true;
    }

    IEnumerator BattleLoop(EnemyBattleEntity enemy)
    {
        var round = 0;

        while (playerEntity.IsAlive && enemy.IsAlive)
        {
            _ui?.ShowRoundNumber(++round);
            _bus.Raise(new RoundStartEvent { Round = round });

            playerEntity.DrawHand();
            // The enemy always plans MaxSelectedCards steps, however many cards the player ends up
            // picking.
            enemy.PlanRound(stepCount: PlayerBattleEntity.MaxSelectedCards);

            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;

            _ui?.SetPhase(BattlePhase.PlayerSelection);
            // Blocks here until OnPlayerConfirmed clears the flag.
            yield return WaitForPlayerSelection();

            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;

            _ui?.SetPhase(BattlePhase.Resolution);
            yield return _roundResolver.ResolveRound(playerEntity, enemy, _bus);

            // Only living entities regenerate; effects are ticked per round here, while
            // RoundResolver ticks per step.
            if (playerEntity.IsAlive) playerEntity.RegenStaminaWithBonus();
            if (enemy.IsAlive) enemy.RegenStamina();

            playerEntity.Effects.Tick();
            enemy.Effects.Tick();

            _bus.Raise(new RoundEndEvent { Round = round });

            yield return new WaitForSeconds(0.5f);
        }

        // Player death is checked first, so if both sides fall in the same step the defeat path
        // runs.
        if (!playerEntity.IsAlive)
        {
            // Игрок умер — наследование + меню наследования с задержкой
            InheritanceStorage.Instance?.CollectSkillsFromPlayer(playerEntity);

            // The menu is shown only when both menu and storage exist; the skill collection above
            // runs whenever the storage exists.
            if (_inheritanceMenu != null && InheritanceStorage.Instance != null)
                StartCoroutine(ShowInheritanceAfterDeath());

            EndBattle(false, false);
        }
        else
        {
            // Победа
            var reward = _activeBattleZone?.enemy?.weapon?.currencyReward ?? 0;
            // The reward falls back to 0 when the zone, enemy or weapon is missing, and only a
            // positive reward is added.
            if (reward > 0) CurrencyStorage.Instance?.Add(reward);

            _ui?.ShowResult(playerWon: true);
            // The result panel stays up for 0.8 s before the upgrade panel opens; then the plain
            // EndBattle restores control and the default animator.
            yield return new WaitForSeconds(0.8f);
            yield return ShowWeaponUpgrades();
            EndBattle();
        }
    }

    /// <summary>
    /// Without a WeaponUpgradePanel this step is skipped and the tracker records nothing. Otherwise
    /// upgrades are generated from the tracker's counters and chances, or from 0, 0, 0.10 and 0.25
    /// when there is no tracker. The coroutine then waits for the panel's callback.
    /// </summary>
    IEnumerator ShowWeaponUpgrades()
    {
        var panel = ServiceLocator.Instance.GetService<WeaponUpgradePanel>();
        if (panel == null) yield break;

        var tracker = WeaponUpgradeTracker.Instance;
        var upgrades = WeaponUpgradeGenerator.Generate(
            tracker?.BattlesWithoutBlue ?? 0,
            tracker?.BattlesWithoutGold ?? 0,
            tracker?.goldChance ?? 0.10f,
            tracker?.blueChance ?? 0.25f);

        bool hitBlue = false, hitGold = false;
        foreach (var u in upgrades)
        {
            // Any rarity at or above Blue in enum order counts as a blue hit, so one upgrade can
            // set both flags.
            if (u.rarity >= UpgradeRarity.Blue) hitBlue = true;
            if (u.rarity == UpgradeRarity.Gold) hitGold = true;
        }
        tracker?.RecordBattle(hitBlue, hitGold);

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        bool waiting = true;
        panel.Show(upgrades, playerEntity, () => waiting = false);
        while (waiting) yield return null;
    }

    IEnumerator ShowInheritanceAfterDeath()
    {
        yield return new WaitForSeconds(deathScreenDelay);

        _playerAnimator.runtimeAnimatorController = defaultPlayerAnimator;

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        _inheritanceMenu.Show(playerEntity);
    }

    IEnumerator WaitForPlayerSelection()
    {
        _waitingForConfirm = true;
        while (_waitingForConfirm)
            yield return null;
    }

    public void OnPlayerConfirmed()
    {
        // A confirm with a selection that fails CanConfirm is ignored, leaving the loop waiting.
        if (!playerEntity.CanConfirm()) return;
        _waitingForConfirm = false;
    }
}

/*
 * Holds a battle's anchor points and enemy; any collider entering its trigger starts that battle.
 */
using UnityEngine;

public class BattleZone : MonoBehaviour
{
    public Transform cameraTransform;
    public Transform enemyTransform;
    public Transform playerTransform;
    public EnemyBattleEntity enemy;

    public void OnTriggerEnter(Collider other) =>
        ServiceLocator.Instance.GetService<BattleManager>().StartBattle(this);
}

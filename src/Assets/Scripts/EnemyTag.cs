/*
 * Empty component with no members; it marks a GameObject only by being present.
 */
using UnityEngine;

public class EnemyTag : MonoBehaviour
{
}

/*
 * Moves and rotates the camera from its current pose to a target transform over transitionDuration
 * seconds. It registers itself in the ServiceLocator for the object's lifetime, so other code can
 * look it up and start the move.
 */
using System.Collections;
using UnityEngine;

public class BattleCamera : MonoBehaviour
{
    [SerializeField] private float transitionDuration = 1f;

    private void Awake()
    {
        ServiceLocator.Instance.RegisterService(this);
    }

    private void OnDestroy()
    {
        ServiceLocator.Instance.UnregisterService<BattleCamera>();
    }

    public void StartTransition(Transform target)
    {
        StartCoroutine(ToBattle(target));
    }

    IEnumerator ToBattle(Transform target)
    {
        Vector3 startPosition = transform.position;
        Quaternion startRotation = transform.rotation;
        float elapsedTime = 0f;

        while (elapsedTime < transitionDuration)
        {
            // The target's position and rotation are read every frame, so a moving target is
            // followed. Inside the loop t stays below 1.
            transform.position = Vector3.Lerp(startPosition, target.position, elapsedTime / transitionDuration);
            transform.rotation = Quaternion.Lerp(startRotation, target.rotation, elapsedTime / transitionDuration);

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Snaps to the exact target, which also covers a duration of 0 or less.
        transform.position = target.position;
        transform.rotation = target.rotation;
    }
}

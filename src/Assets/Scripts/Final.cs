/*
 * Loads the scene named "Final" as soon as a collider carrying a ThirdPersonController enters this
 * object's trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Final : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.TryGetComponent(out ThirdPersonController playerController))
        {
            SceneManager.LoadScene("Final");
        }
    }
}

/*
 * On a left click, casts a ray from the main camera through the cursor and fires this animator's
 * EasterEgg trigger if the first collider hit carries a HeroEasterEgg.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class HeroEasterEgg : MonoBehaviour
{
    [SerializeField] private Animator animator;
    private static readonly int EasterEgg = Animator.StringToHash("EasterEgg");

    void Update()
    {
        if (Mouse.current.leftButton.wasPressedThisFrame)
        {
            Ray ray = Camera.main.ScreenPointToRay(Mouse.current.position.ReadValue());
            
            if (Physics.Raycast(ray, out RaycastHit hit))
            {
                // Any object with this component matches, not only this one, so every instance
                // fires its own trigger when any of them is clicked.
                if (hit.collider.TryGetComponent(out HeroEasterEgg _))
                {
                    animator.SetTrigger(EasterEgg);
                } 
            }	
        }
    }
}

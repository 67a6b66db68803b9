using UnityEngine;
using UnityEngine.Playables;

/// <summary>Behaviour for the GameObject Activation clip. Holds the activation state parameter.</summary>
public class GameObjectActivationBehaviour : PlayableBehaviour
{
    /// <summary>
    /// Copied from the clip when the playable is created and read by the mixer every frame.
    /// </summary>
    public bool setActive;
}

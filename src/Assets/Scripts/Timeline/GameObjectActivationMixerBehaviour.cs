/*
 * Timeline mixer that sets a bound GameObject active or inactive from its clip inputs. On the
 * first processed frame it records the object's own activeSelf. Each frame, the input with the
 * highest positive weight decides the state, and when no input has weight the recorded state is
 * reapplied. With restoreOnStop, the recorded state is put back when the playable is destroyed.
 */
using UnityEngine;
using UnityEngine.Playables;

/// <summary>Mixer behaviour: applies the active state of the dominant clip to the bound GameObject.</summary>
public class GameObjectActivationMixerBehaviour : PlayableBehaviour
{
    public bool restoreOnStop;

    private GameObject _binding;
    private bool _originalActive;
    private bool _hasOriginal;

    public override void OnGraphStart(Playable playable)
    {
        // Clearing the flag makes each graph start record the object's state again on its next
        // frame.
        _hasOriginal = false;
    }

    public override void OnPlayableDestroy(Playable playable)
    {
        if (restoreOnStop && _hasOriginal && _binding != null)
            _binding.SetActive(_originalActive);
    }

    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        // The binding arrives with every frame, so it is refreshed each time rather than cached
        // once.
        _binding = playerData as GameObject;
        if (_binding == null) return;

        if (!_hasOriginal)
        {
            _originalActive = _binding.activeSelf;
            _hasOriginal = true;
        }

        int inputCount = playable.GetInputCount();
        float highestWeight = 0f;
        bool targetActive = _originalActive;
        bool hasActiveClip = false;

        // Find the input with the highest weight that is actually contributing (weight > 0).
        for (int i = 0; i < inputCount; i++)
        {
            float weight = playable.GetInputWeight(i);
            if (weight <= 0f) continue;

            // The cast relies on every input of this mixer being an activation behaviour playable.
            var input = (ScriptPlayable<GameObjectActivationBehaviour>)playable.GetInput(i);
            var behaviour = input.GetBehaviour();
            hasActiveClip = true;

            // Strict greater-than keeps the earlier input on ties: two clips at 0.5 each use the
            // first one's flag.
            if (weight > highestWeight)
            {
                highestWeight = weight;
                targetActive = behaviour.setActive;
            }
        }

        _binding.SetActive(hasActiveClip ? targetActive : _originalActive);
    }
}

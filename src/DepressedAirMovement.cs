using UnityEngine;

/**
* \class DepressedAirMovement
* \brief Handles falling through the air while depressed.
*/
[AddComponentMenu("Scripts/Characters/Movement/Air Depressed Movement")]
public class DepressedAirMovement : MovementState
{
    public UnityEngine.AnimationClip depressedAirAnim; // The AnimationClip to play when falling back down.
    public float depressedAirAnimEnter = 0.2f; // The time to crossfade between the falling back down and depressed air animations.
    string _depressedAirAnimEnterName; // The name of the falling down animation.
    Consciousness _consciousness; // Handles unconsciousness and conciousness states.

    /* Public Interface */

    public override void StartState()
    {
        base.StartState();

        if(depressedAirAnim)
            _depressedAirAnimEnterName = depressedAirAnim.name;

        _consciousness = gameObject.GetOrSpawnComponent<Consciousness>();
    }

    public override void EnterState()
    {
        _consciousness.FallDown();

        // Targetability is turned off here and not turned back on, so the next state must set it
        // again.
        if(_handleDamages.Length > 0)
        {
            for(int i = 0; i < _handleDamages.Length; i++)
                _handleDamages[i].isTargetable = false;
        }

        if(depressedAirAnim)
            _animation.CrossFade(_depressedAirAnimEnterName, depressedAirAnimEnter); // Not back to normal just yet
    }

    public override void FixedUpdateState()
    {
        _groundSensor.UpdateSensor();

        _airMotor.UpdatePhysics();

        // Read without a null check, unlike other states, so this state needs a self esteem
        // component.
        if(_selfEsteem.value > 0.0f)
        {
            _consciousness.GetUpAgain();
            GotoState<AirMovement>();
            return;
        }

        if(_groundSensor.isGrounded)
        {
            GotoState<DepressedMovement>();
            return;
        }
    }
}

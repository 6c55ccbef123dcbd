using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/Characters/Movement/Edge Climb")]
public class EdgeClimbMovement : MovementState
{
    public UnityEngine.AnimationClip climbingEdgeAnim; // The animation to play when climbing an edge.
    public float climbingEdgeAnimEnterTime = 0.2f; // The crossfade time between the current animation and the climb edge animation.
    public float postClimbBoost = 5.0f; // The boost that is applied to the player after the animation is finished,
    // to give a feel of momentum going back into air movement.
    public float blendTime = 0.15f; // The amount of time the climb is offset for the characters hands to have the character remain
    // at one place, as the animation is mostly root motion.

    float _animTime; // How long we've been playing the animation
    float _climbTime; // How long the animaiton for the climb is.
    Vector3 _startPosition; // Where we should start the attach point from.
    Vector3 _attachPosition; // The target attach point.
    ClimbableEdgeSensor _climbableEdgeSensor; // Detects where a climbable edge is.
    RootMotionExtraction _rootMotionExtraction; // Applies root motion from the animation component to an object.


    /* MonoBehaviour Interfaces */

    public override void StartState()
    {
        base.StartState();

        // Play this animaiton on the upper body so we can use the arms.
        _animation[climbingEdgeAnim.name].layer = 2;

        _climbableEdgeSensor = gameObject.GetOrSpawnComponent<ClimbableEdgeSensor>();
        _rootMotionExtraction = GetComponent<RootMotionExtraction>();
    }

    public override void EnterState()
    {
        _rigidbody.velocity = Vector3.zero;
        _rigidbody.isKinematic = true;

        collider.enabled = false;

        _animTime = 0.0f;

        Vector3 facingVector = _motor.facingVector;

        // Hang point: half the character width back from the edge along the facing, and one
        // character height below it.
        _attachPosition = _climbableEdgeSensor.edgePosition
        - facingVector * _motor.characterWidth / 2.0f
        + Vector3.down * _motor.characterHeight;

        _startPosition = _transform.position;

        // Ends the state early by the ground crossfade time so the next blend overlaps the climb's
        // tail.
        _climbTime = _animation[climbingEdgeAnim.name].length - _groundMovement.groundAnimEnterTime;

        _animation.CrossFade(climbingEdgeAnim.name, climbingEdgeAnimEnterTime, PlayMode.StopAll);

        _rootMotionExtraction.facing = _motor.facingQuaternion;
        _rootMotionExtraction.anim = _animation[climbingEdgeAnim.name];
        _rootMotionExtraction.startingPosition = _startPosition;

        _motor.childTransform.rotation = _motor.facingQuaternion;

        _rootMotionExtraction.Activate();

        StartCoroutine(TweenAttachPoint());
    }

    public override void UpdateState()
    {
        _animTime += Time.deltaTime;

        // Ground is checked only at the end, as the sensor is not updated during the climb.
        if(_animTime > _climbTime)
        {
            _groundSensor.UpdateSensor();
            if(_groundSensor.isGrounded)
                GotoState<GroundMovement>();
            else
                GotoState<AirMovement>();
        }
    }

    public override void ExitState()
    {
        _rigidbody.isKinematic = false;
        collider.enabled = true;

        // Physics come back before the boost; on a kinematic body the added force would do
        // nothing.
        _rootMotionExtraction.Deactivate(_groundMovement.groundAnimEnterTime);

        // Give the character a boost after doing the ledge climb animation, to make it feel faster.
        _rigidbody.AddForce(_motor.facingVector * postClimbBoost, ForceMode.VelocityChange);
    }

    /// <summary>
    /// Slides the root motion start from the current position to the hang point over blendTime so
    /// the hands meet the edge; a zero blendTime skips the loop.
    /// </summary>
    IEnumerator TweenAttachPoint()
    {
        float timer = 0.0f;
        while(timer < blendTime)
        {
            timer += Time.deltaTime;
            if(timer > blendTime)
                timer = blendTime;

            float normalisedTime = timer / blendTime;
            _rootMotionExtraction.startingPosition = Vector3.Lerp(_startPosition, _attachPosition, normalisedTime);

            yield return null;
        }
    }
}

using UnityEngine;

/// <summary>
/// Shrinks and restores the motor's collider and step up height; originals are read in Start, so
/// Crouch must not run before Start.
/// </summary>
public class CrouchCharacter : MonoBehaviour
{
    public float crouchedHeight = 0.8f;
    public float crouchedStepUpHeight = 0.25f;

    TwoDPhysicsMotor _motor;
    float _originalCharacterHeight; // The full height of the character collider.
    float _originalStepUpHeight; // The full step up height of the step up.

    /* MonoBehaviour Interfaces */

    void Start ()
    {
        _motor = GetComponent<TwoDPhysicsMotor>();
        _originalCharacterHeight = _motor.characterHeight;
        _originalStepUpHeight = _motor.stepUpHeight;
    }

    /* Custom Functions */

    /**
    * \fn Crouch
    * \brief Resizes the characters collider height and step up height to fit the crouching
    * animation.
    */
    public void Crouch()
    {
        _motor.characterHeight = crouchedHeight;
        _motor.stepUpHeight = crouchedStepUpHeight;
        _motor.UpdateCollision();
    }

    /**
    * \fn Uncrouch
    * \brief Resizes the character collider height and step up height to fit the non crouching
    * animation.
    */
    public void Uncrouch()
    {
        // Restores the values captured in Start, not the values from before the last Crouch.
        _motor.characterHeight = _originalCharacterHeight;
        _motor.stepUpHeight = _originalStepUpHeight;
        _motor.UpdateCollision();
    }
}

/*
 * A distinct StateMachine type that movement components find with GetComponent.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Characters/Movement/State Machine")]
public class MovementStateMachine : StateMachine
{

}

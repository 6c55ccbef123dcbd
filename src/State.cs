using System;
using UnityEngine;

/// <summary>
/// Base of a state machine's states. The owning StateMachine runs StartState once, then EnterState,
/// UpdateState and FixedUpdateState while the state is current, and ExitState when it leaves.
/// </summary>
public abstract class State : MonoBehaviour
{
	public StateMachine stateMachine { get; set; }

	/// <summary>
	/// Seconds since the state was last entered, counted by the machine each frame.
	/// </summary>
	public float timeInState { get; set; }

	public event Action EnteredState;
	public event Action ExitedState;

	public virtual void StartState() { }
	public virtual void EnterState() { }
	public virtual void UpdateState() { }
	public virtual void FixedUpdateState() { }
	public virtual void ExitState() { }

	public void GotoState<T>() where T : State
	{
		stateMachine.GotoState<T>();
	}

	internal void RaiseEnteredState()
	{
		if (EnteredState != null) EnteredState();
	}

	internal void RaiseExitedState()
	{
		if (ExitedState != null) ExitedState();
	}
}

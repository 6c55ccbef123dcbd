using System;
using UnityEngine;

/// <summary>
/// Runs the states it owns: the State components on its GameObject of the type named like the
/// machine without "Machine" (MovementStateMachine owns the MovementStates, EnemyStateMachine the
/// EnemyStates). Start runs each StartState once and enters startingState, or the first owned state
/// in component order when none is set; Update and FixedUpdate drive the current state.
/// </summary>
public abstract class StateMachine : MonoBehaviour
{
	public State startingState;

	public State currentState { get; private set; }

	State[] _states;

	void Init()
	{
		if (_states != null) return;
		Type family = GetType().Assembly.GetType(GetType().Name.Replace("Machine", "")) ?? typeof(State);
		_states = Array.FindAll(GetComponents<State>(), family.IsInstanceOfType);
		foreach (State s in _states) s.stateMachine = this;
		foreach (State s in _states) s.StartState();
	}

	void Start()
	{
		Init();
		if (!currentState && _states.Length > 0)
			GotoState(startingState ? startingState : _states[0]);
	}

	void Update()
	{
		if (currentState)
		{
			currentState.timeInState += Time.deltaTime;
			currentState.UpdateState();
		}
	}

	void FixedUpdate()
	{
		if (currentState) currentState.FixedUpdateState();
	}

	/// <summary>
	/// Goes to the first owned state that is a T; does nothing when the machine has none.
	/// </summary>
	public void GotoState<T>() where T : State
	{
		Init();
		GotoState(Array.Find(_states, s => s is T));
	}

	/// <summary>
	/// Exits the current state and enters the given one, even when it is already current.
	/// </summary>
	public void GotoState(State state)
	{
		if (!state) return;
		Init();
		State previous = currentState;
		if (previous)
		{
			previous.ExitState();
			previous.RaiseExitedState();
		}
		currentState = state;
		state.timeInState = 0f;
		state.EnterState();
		state.RaiseEnteredState();
	}
}

using System;
using System.Collections.Generic;

namespace Evdalor.DUCK.FSM
{
	/// <summary>
	/// A state machine over the values of an enum. Named commands move it along the transitions
	/// added for the current state; entering a state runs that state's OnEnter actions.
	/// </summary>
	/// <typeparam name="T">The enum whose values are the states.</typeparam>
	public class FiniteStateMachine<T> where T : struct, Enum
	{
		private readonly Dictionary<T, Dictionary<string, T>> transitions = new Dictionary<T, Dictionary<string, T>>();

		private readonly Dictionary<T, Action> enterActions = new Dictionary<T, Action>();

		private T currentState;

		private FiniteStateMachine(T initialState)
		{
			currentState = initialState;
		}

		/// <summary>
		/// Makes a machine whose states are the values of T. It starts in the first value (the
		/// lowest, which is the first declared for a plain enum) without running its OnEnter.
		/// </summary>
		public static FiniteStateMachine<T> FromEnum()
		{
			var states = (T[])Enum.GetValues(typeof(T));

			return new FiniteStateMachine<T>(states[0]);
		}

		/// <summary>
		/// Lets a command move the machine from one state to another. Adding the same command for
		/// the same state again replaces its destination.
		/// </summary>
		/// <param name="from">The state the command applies in.</param>
		/// <param name="to">The state the command leads to.</param>
		/// <param name="command">The command's name.</param>
		public void AddTransition(T from, T to, string command)
		{
			Dictionary<string, T> commands;

			if(!transitions.TryGetValue(from, out commands))
			{
				commands = new Dictionary<string, T>();
				transitions[from] = commands;
			}

			commands[command] = to;
		}

		/// <summary>
		/// Adds an action to run each time the machine enters the state.
		/// </summary>
		public void OnEnter(T state, Action action)
		{
			Action actions;
			enterActions.TryGetValue(state, out actions);
			enterActions[state] = actions + action;
		}

		/// <summary>
		/// Follows the command's transition from the current state, then runs the new state's
		/// OnEnter actions. A command with no transition from the current state does nothing.
		/// </summary>
		/// <param name="command">The command's name.</param>
		public void IssueCommand(string command)
		{
			Dictionary<string, T> commands;
			T nextState;

			if(!transitions.TryGetValue(currentState, out commands) || !commands.TryGetValue(command, out nextState))
			{
				return;
			}

			currentState = nextState;

			Action actions;
			if(enterActions.TryGetValue(nextState, out actions))
			{
				actions();
			}
		}
	}
}

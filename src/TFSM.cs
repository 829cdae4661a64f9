/*
 * Keeps one state object per state name for each client type and drives each client's moves
 * between those states. An outer dictionary maps a client type's full name to an inner one, which
 * maps state names (by default the state type's full name) to instances. All clients of one type
 * share those instances, while CurrentState and PreviousState live on each client. States must be
 * registered for a client type before SetState or Execute do anything, because unknown names read
 * as null and leave the client unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Generic finite state machine shared by all clients.
/// </summary>
public class TFSM
{
	/// <summary>
	/// Created on the first read of Instance; the public constructor still allows separate
	/// machines, each with its own registry.
	/// </summary>
	private static TFSM instance;
	
	// The collection of states..
	private StatesDictionary states = new StatesDictionary();

    public TFSM() { }

	#region
	public static TFSM Instance
	{
		get
		{
			if (instance == null)
			{
                instance = new TFSM();
			}
			
			return instance;
		}
	}
	#endregion
	
	
	#region Execution
	public void Execute(ITFSMClient client)
	{
		if (client.CurrentState != null)
		{
			// A client type with no registered state reads as null.
			StatesDictionary stateLibrary = states[client.GetType().ToString()] as StatesDictionary;
			if (stateLibrary == null)
				return;
			
			// ExecuteStateLogic yields the next state's Type. If that is null or not registered
			// for this client type, GetState returns null and SetState ignores it, so the client
			// stays in its current state.
			TFSMState returnState = GetState(client, client.CurrentState.ExecuteStateLogic(client));
			SetState(client, returnState);
		}
	}
	#endregion
	
	#region Setters
	public void SetState(ITFSMClient client, Type stateType)
	{
		if (stateType == null)
			return;
		
		SetState(client, GetState(client, stateType));
	}
	
	
	private void SetState(ITFSMClient client, TFSMState state)
	{
		StatesDictionary stateLibrary = states[client.GetType().ToString()] as StatesDictionary;
		if (stateLibrary == null)
			return;
		
		// ContainsValue limits the switch to a state instance registered under this client's own
		// type.
		if (client != null && state != null && stateLibrary.ContainsValue(state) == true)
		{
			// The old state finishes before the new one prepares. Switching to the current state
			// still runs both calls and leaves PreviousState equal to CurrentState.
			if (client.CurrentState != null)
				client.CurrentState.ExecutionDone(client);
			
			client.PreviousState = client.CurrentState;
			client.CurrentState = state;
			client.CurrentState.PrepareToExecute(client);
		}
	}
	#endregion
	
	#region Setup
	private StateType RegisterState<StateType>(ITFSMClient client, string stateName) where StateType : TFSMState, new()
	{
		return RegisterState<StateType>(client.GetType(), stateName);
	}
	public StateType RegisterState<StateType>(ITFSMClient client) where StateType : TFSMState, new()
	{
		return RegisterState<StateType>(client.GetType(), typeof(StateType).ToString());
	}
	public StateType RegisterState<StateType>(Type clientType) where StateType : TFSMState, new()
	{
		return RegisterState<StateType>(clientType, typeof(StateType).ToString());
	}
	public StateType RegisterState<StateType>(Type clientType, string stateName) where StateType : TFSMState, new()
	{
		if (states.ContainsKey(clientType.ToString()) == false)
		{
			states.Add(clientType.ToString(), new StatesDictionary());
		}
		StatesDictionary stateLibrary = states[clientType.ToString()] as StatesDictionary;
		
		// If the name is already held by the same type, this returns null rather than the existing
		// instance, so a second call with the same StateType yields null. If the name is held by
		// another type, the old entry is replaced.
		if (stateLibrary.ContainsKey(stateName) == true)
		{
			if (stateLibrary[stateName].GetType().Equals(typeof(StateType)) == true)
				return null;
			
			stateLibrary.Remove(stateName);
		}
		
		StateType state = new StateType();
		state.StateName = stateName;
		stateLibrary.Add(stateName, state);
		
		return state;
	}
	#endregion
	
	#region Getters
	public TFSMState GetState(ITFSMClient client, Type stateType)
	{
		if (client != null && stateType != null)
			return GetState(client, stateType.ToString());
		
		return null;
	}
	public TFSMState GetState(ITFSMClient client, string stateName)
	{
		if (client == null || stateName == null || stateName == string.Empty)
			return null;
		
		StatesDictionary stateLibrary = states[client.GetType().ToString()] as StatesDictionary;
		if (stateLibrary == null || stateName == null || stateLibrary.ContainsKey(stateName) == false)
			return null;
		
		return stateLibrary[stateName] as TFSMState;
	}
	/// <summary>
	/// Looks up by client type alone, so no client instance is needed.
	/// </summary>
	public TFSMState GetState(Type clientType, Type stateType)
	{
		if (clientType == null || stateType == null)
			return null;
		
		string stateName = stateType.ToString();
		
		StatesDictionary stateLibrary = states[clientType.ToString()] as StatesDictionary;
		if (stateLibrary == null || stateLibrary.ContainsKey(stateName) == false)
			return null;
		
		return stateLibrary[stateName] as TFSMState;
	}
	#endregion
	
	#region Types
	private class StatesDictionary : Dictionary<string, object> 
	{
		public bool ContainsValue(object aValue) { return base.ContainsValue(aValue); }
		// An unknown key reads as null, as the callers' null checks expect.
		public new object this[string aKey] { get { object aValue; TryGetValue(aKey, out aValue); return aValue; } }
	}
	#endregion
}

using System;

/// <summary>
/// Etat d'une TFSM : un seul objet par type de client, les donnees propres vont sur le client.
/// </summary>
public abstract class TFSMState
{
	public string StateName;

	/// <summary>
	/// Retourne le type du prochain etat (null : on reste dans celui-ci).
	/// </summary>
	public abstract Type ExecuteStateLogic(ITFSMClient client);

	public virtual void PrepareToExecute(ITFSMClient client) { }

	public virtual void ExecutionDone(ITFSMClient client) { }
}

/// <summary>
/// Client d'une TFSM : garde son etat courant et le precedent.
/// </summary>
public interface ITFSMClient
{
	TFSMState CurrentState { get; set; }
	TFSMState PreviousState { get; set; }
}

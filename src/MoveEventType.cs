using UnityEngine;

/// <summary>
/// Kinds of movement input.
/// </summary>
public enum MoveEventType
{
	/// <summary>
	/// none is 0, the default when no input kind is set.
	/// </summary>
	none,
	onDrag,
	onScrollWheel,
	onRelease
}

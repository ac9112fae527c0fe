using UnityEngine;

/// <summary>
/// Used to add help box in inspector.
/// </summary>
public class CFX_InspectorHelp : MonoBehaviour 
{
	public bool Locked = false;

	public string Title;

	public string HelpText;

	public int MsgType = 0;

	/// <summary>
	/// The context menu entry clears Locked so the help fields can be edited again.
	/// </summary>
	[ContextMenu("Unlock editing")]
	void Unlock ()
	{
		Locked = false;
	}
}

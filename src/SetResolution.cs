/*
 * Exposes a fullscreen flag and a width and height, 450 by 800 by default, as inspector fields.
 */
using UnityEngine;

public class SetResolution : MonoBehaviour {
	
	public bool m_fullscreen = false;

	[Header("Only for Standalone builds")]
	public int m_width = 450;
	public int m_height = 800;

	void Start () {
	
	}
	
}

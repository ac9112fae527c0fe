using UnityEngine;
using System.Collections;

/// <summary>
/// Stops and clears all child particle systems, then plays them again on the next frame.
/// </summary>
public class CFX_ShurikenThreadFix : MonoBehaviour 
{
	ParticleSystem[] systems;

	void OnEnable () 
	{
		// Collected on every enable, so children added since the last enable are included.
		systems = GetComponentsInChildren<ParticleSystem>();

		for (int i = 0; i < systems.Length; i++)
		{
			//Stopping all particle systems
			systems[i].Stop(true);
			systems[i].Clear(true);			
		}

		//Waiting for next frame to play systems again
		StartCoroutine("WaitFrame");
	}

	/// <summary>
	/// Started by its name string, so renaming this method stops the replay without any compile
	/// error.
	/// </summary>
	IEnumerator WaitFrame ()
	{
		yield return null;
		
		for (int i = 0; i < systems.Length; i++)
		{
			//Playing all particle systems again
			systems[i].Play(true);
		}
	}
}

/*
 * Bridges Unity callbacks into OEPFramework. Awake sets up the framework loops before constructing
 * App. Each FixedUpdate, Update and LateUpdate then runs the matching framework loop, and pause
 * and quit are forwarded to the framework's engine events.
 */
using UnityEngine;
using Assets.game.scenes;

namespace Assets.game {
	public class GameLoop : MonoBehaviour {

        void Awake() {
            OEPFramework.Loops.Setup();
            new App();
            
        }

        void FixedUpdate() {
            OEPFramework.EngineLoopManager.Execute(OEPFramework.Loops.FIXED_UPDATE);
        }
        void Update() {
            OEPFramework.EngineLoopManager.Execute(OEPFramework.Loops.UPDATE);
        }
        void LateUpdate() {
            OEPFramework.EngineLoopManager.Execute(OEPFramework.Loops.LATE_UPDATE);
        }

        void OnApplicationPause(bool pauseStatus) {
            OEPFramework.Engine.applicationPause.Invoke(pauseStatus);
        }
        void OnApplicationQuit() {
            OEPFramework.Engine.applicationQuit.Invoke();
        }		
	}
}

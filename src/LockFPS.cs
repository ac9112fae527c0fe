/*
 * Applies the inspector-set frame rate to Application.targetFrameRate once, when the component
 * starts; later edits to the field are not applied.
 */
using UnityEngine;

public class LockFPS: MonoBehaviour {

    [SerializeField]
    [DelayedAttribute]
    private int m_targetFrameRate = 60;

    private void Start() {
        SetTargetFrameRate(m_targetFrameRate);
    }

    private void SetTargetFrameRate(int fps) {
        Application.targetFrameRate = fps;
    }
}

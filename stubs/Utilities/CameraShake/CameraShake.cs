// Stand-in for the CameraShake component of Utilities.CameraShake (plain replacement, moves
// nothing): keeps the last preset it was asked to shake with and logs each shake to the console.
using UnityEngine;

namespace Utilities.CameraShake
{
    public class CameraShake : MonoBehaviour
    {
        public string lastPreset { get; private set; }

        public void Shake(string preset)
        {
            lastPreset = preset;
            UnityEngine.Debug.Log("CameraShake: " + preset);
        }
    }
}

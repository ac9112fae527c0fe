// Stand-in for the CameraShake component of Utilities.CameraShake (plain replacement, moves
// nothing): logs each shake to the console.
using UnityEngine;

namespace Utilities.CameraShake
{
    public class CameraShake : MonoBehaviour
    {
        public void Shake(string preset)
        {
            UnityEngine.Debug.Log("CameraShake: " + preset);
        }
    }
}

// Stand-in for PigeonCoopToolkit's TrailGroup component (plain replacement, draws nothing): keeps
// whether it emits.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public class TrailGroup : MonoBehaviour
    {
        public bool Emit;

        // Clears the trail drawn so far and sets whether it emits from now on.
        public void ClearSystem(bool emitState)
        {
            Emit = emitState;
        }
    }
}

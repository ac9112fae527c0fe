// Stand-in for PigeonCoopToolkit's TrailGroup component (plain replacement, draws nothing): keeps
// whether it emits and how often its trail was cleared.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public class TrailGroup : MonoBehaviour
    {
        public bool Emit;

        public int clearCount { get; private set; }

        // Clears the trail drawn so far and sets whether it emits from now on.
        public void ClearSystem(bool emitState)
        {
            clearCount++;
            Emit = emitState;
        }
    }
}

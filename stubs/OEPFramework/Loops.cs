// Stand-in for OEPFramework's Loops (plain replacement: the ids of the three engine loops).
namespace OEPFramework
{
    public static class Loops
    {
        public const int UPDATE = 0;
        public const int FIXED_UPDATE = 1;
        public const int LATE_UPDATE = 2;

        // Creates the three loops empty. Calling it again (a new start in the same process)
        // forgets every callback of the previous start and disconnects the Engine events.
        public static void Setup()
        {
            EngineLoopManager.Reset();
            EngineLoopManager.AddLoop(UPDATE);
            EngineLoopManager.AddLoop(FIXED_UPDATE);
            EngineLoopManager.AddLoop(LATE_UPDATE);
            Engine.applicationQuit.DisconnectAll();
            Engine.applicationPause.DisconnectAll();
        }
    }
}

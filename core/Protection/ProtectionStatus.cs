// Stand-in for the Guardant dongle search: no dongle or its driver exists on these machines,
// so no key is ever found and the program runs in demo mode.
namespace Mars.inPhoto.Core.Protection
{
    public static class ProtectionStatus
    {
        // The dongle found at start; null where none is.
        public static readonly object GuardantKey = null;

        public static bool DemoMode { get { return GuardantKey == null; } }
    }
}

// Stand-in for the strict Guardant dongle check: there is no dongle here, so it always refuses.
using Mars.Common.Exceptions;

namespace Mars.inPhoto.Core.Protection
{
    public static class GuardantCheck
    {
        public static void HandleStrict() { throw new MarsException("Guardant dongle not found"); }
    }
}

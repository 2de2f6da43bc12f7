/*
 * Declares an internal static Initialize method whose body is empty.
 */
using RallaNex.BrateBex;

namespace RallaNex.BrateBex.Internal
{
    internal class AssemblyInitializer
    {
        private static bool initialized;

        internal static void Initialize()
        {
        }
    }
}

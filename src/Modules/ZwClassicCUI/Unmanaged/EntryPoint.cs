/*
 * Load and unload entry hooks: loading reports success and unloading does nothing.
 */
namespace ZwCui
{
    internal static partial class Native
    {
        internal static bool zcrxDelegatedLoadEntry()
        {
            return true;
        }

        internal static void zcrxDelegatedUnloadEntry()
        {
        }
    }
}

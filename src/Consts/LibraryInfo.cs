/*
 * Holds the library's name as a compile-time constant string.
 */
namespace Ralvevex.Netcore.Plugins.Consts
{
    public static class LibraryInfo
    {
        public const string Name = "Ralvevex.Netcore.Plugins";
    }
}

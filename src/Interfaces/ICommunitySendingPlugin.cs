/*
 * Sending plugins produce an untyped object from a parameterless Execute call.
 */
namespace Ralvevex.Netcore.Plugins.Interfaces
{
    public interface ICommunitySendingPlugin : ICommunityPlugin
    {
        object Execute();
    }
}

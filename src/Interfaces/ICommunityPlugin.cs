/*
 * A base plugin contract that exposes only a read-only string PluginId.
 */
namespace Ralvevex.Netcore.Plugins.Interfaces
{
    public interface ICommunityPlugin
    {
        string PluginId { get; }
    }
}

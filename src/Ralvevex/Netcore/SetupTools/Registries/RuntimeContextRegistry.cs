/*
 * Maps a plugin type to its registered instance in a thread-safe dictionary; registering the same
 * type again replaces the earlier instance.
 */
using System;
using System.Collections.Concurrent;
using Ralvevex.Netcore.Plugins.Interfaces;

namespace Ralvevex.Netcore.SetupTools.Registries
{
    internal class RuntimeContextRegistry
    {
        private readonly ConcurrentDictionary<Type, object> _pluginRegistry = new ConcurrentDictionary<Type, object>();

        internal void RegisterInstance<T>(object instance) where T : class, ICommunityPlugin
        {
            _pluginRegistry[typeof(T)] = instance;
        }

        internal ConcurrentDictionary<Type, object> GetPlugins()
        {
            // Returns the live dictionary, not a copy, so any change a caller makes alters the
            // registry itself.
            return _pluginRegistry;   
        }
    }
}

/*
 * Keeps one receiving plugin and a table of sending plugins keyed by runtime context Guid. Sending
 * plugins go into a locked mutable dictionary. Freeze copies them into a snapshot and a key array
 * that lookups read without locks, then empties the dictionary, so later additions stay out of the
 * snapshot until the next Freeze. Lookups also use a one-entry cache of the last hit or
 * registration. Transient mode builds fresh instances through Activator, and Reset empties every
 * field.
 */
using System;
using System.Collections.Generic;
using Ralvevex.Netcore.Plugins.Interfaces;
using Ralvevex.Netcore.Plugins.Settings;
using Ralvevex.Netcore.Plugins.Exceptions;

namespace Ralvevex.Netcore.Plugins.Registries
{
    public static class PluginRegistry
    {
        public static bool HasReceivingPlugin => _receivingPlugin != null;

        public static void RegisterReceivingPlugin<TImplementation>() 
            where TImplementation : class, ICommunityReceivingPlugin, new()
        {
            RegisterReceivingPlugin<TImplementation, BasePluginSettings>();
        }

        /// <summary>
        /// Registering again replaces the previous receiving plugin. The instance is created here
        /// even if transient mode later hands out new ones. The settings are kept by
        /// PluginImplementationRegistry under TSettings and under TImplementation.
        /// </summary>
        public static void RegisterReceivingPlugin<TImplementation, TSettings>(TSettings config = null)
            where TImplementation : class, ICommunityReceivingPlugin, new()
            where TSettings : BasePluginSettings
        {
            _receivingPlugin = new TImplementation();
            _receivingPluginType = typeof(TImplementation);
            PluginImplementationRegistry.RegisterPluginConfiguration<TImplementation, TSettings>(config);
        }

        public static ICommunityReceivingPlugin ResolveReceivingPlugin()
        {
            // Transient mode with a registered type builds a new instance on each call. Otherwise
            // the stored instance is returned, or PluginResolvingException is thrown when none was
            // registered or after Reset.
            return _useTransientPlugins && _receivingPluginType != null
                    ? (ICommunityReceivingPlugin)Activator.CreateInstance(_receivingPluginType) 
                    : _receivingPlugin ?? throw new PluginResolvingException(
                        $"Instance of type implementing: {typeof(ICommunityReceivingPlugin).FullName} not found.");
        }

        public static bool TryGetSendingPlugin(Guid runtimeContextId, out ICommunitySendingPlugin plugin)
        {
            // The volatile fields are read once into locals, so the whole lookup sees one cache
            // entry and one mode.
            SendingPluginCacheEntry cache = _sendingCache;
            bool transient = _useTransientPlugins;

            // A null cache fails the pattern, and transient mode skips the cache so a shared
            // instance is never handed out. Before the first Freeze this is the only hit path, and
            // it matches just the most recently registered id.
            if (!transient && cache is { HasValue: true, Key: var key } 
                && key.Equals(runtimeContextId))
            {
                plugin = cache.Value;
                return true;
            }

            Dictionary<Guid, ICommunitySendingPlugin> snap = _sendingSnapshot;

            if (snap != null && snap.TryGetValue(runtimeContextId, out plugin))
            {
                // In transient mode each call gets a new instance of the type registered for the id.
                if (transient)
                {
                    // The new() constraint on RegisterSendingPlugin guarantees the parameterless
                    // constructor that Activator needs.
                    plugin = (ICommunitySendingPlugin)Activator.CreateInstance(plugin.GetType());
                    return true;
                }

                // A new entry object is published instead of mutating the old one, so concurrent
                // readers never see a key paired with another id's value.
                _sendingCache = new SendingPluginCacheEntry
                {
                    Key = runtimeContextId,
                    Value = plugin,
                    HasValue = true,
                    Type = plugin.GetType()
                };

                return true;
            }

            plugin = null;
            return false;
        }

        public static bool ArePluginsRegistredForRuntime(Guid runtimeContextId)
        {
            // This is null until the first Freeze, so the method reports false before then. Ids
            // registered after a Freeze are not listed until the next one.
            Guid[] keys = _registeredKeys;
            if (keys == null)
                return false;

            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i] == runtimeContextId)
                    return true;
            }
            return false;
        }

        public static void RegisterSendingPlugin<TImplementation>(Guid runtimeContextId)
            where TImplementation : class, ICommunitySendingPlugin, new()
        {
            var plugin = new TImplementation();
            lock (_sendingPlugins)
            {
                // Dictionary.Add throws ArgumentException for an id already added since the last
                // Freeze, and then the cache is left unchanged.
                _sendingPlugins.Add(runtimeContextId, plugin);
            }

            // The cache makes the newest registration resolvable through TryGetSendingPlugin in
            // non-transient mode, even before Freeze.
            _sendingCache = new SendingPluginCacheEntry
            {
                Key = runtimeContextId,
                Value = plugin,
                HasValue = true,
                Type = plugin.GetType()
            };
        }

        public static void Freeze(bool useTransientPlugins = false)
        {
            _useTransientPlugins = useTransientPlugins;

            Dictionary<Guid, ICommunitySendingPlugin> snapshot;
            lock (_sendingPlugins)
            {
                _registeredKeys = new Guid[_sendingPlugins.Count];
                _sendingPlugins.Keys.CopyTo(_registeredKeys, 0);

                // Readers get their own copy, so later Add calls made under the lock never race
                // with lock-free lookups.
                snapshot = new Dictionary<Guid, ICommunitySendingPlugin>(_sendingPlugins);
                // Because the dictionary is cleared, a second Freeze with no new registrations
                // produces an empty snapshot and an empty key array.
                _sendingPlugins.Clear();
            }

            _sendingSnapshot = snapshot;
        }

        public static void Reset()
        {
            lock (_sendingPlugins)
            {
                _sendingPlugins.Clear();
            }
            _sendingSnapshot = null;
            _sendingCache = null;
            _receivingPlugin = null;
            _receivingPluginType = null;
            _registeredKeys = null;
            _useTransientPlugins = false;
        }

        /// <summary>
        /// This is the only field guarded by a lock, and it also serves as the lock object.
        /// </summary>
        private static readonly Dictionary<Guid, ICommunitySendingPlugin> _sendingPlugins = new Dictionary<Guid, ICommunitySendingPlugin>();
        private static volatile Dictionary<Guid, ICommunitySendingPlugin> _sendingSnapshot;
        private static volatile SendingPluginCacheEntry _sendingCache;
        private static volatile ICommunityReceivingPlugin _receivingPlugin;
        private static volatile Type _receivingPluginType;
        private static volatile bool _useTransientPlugins = false;
        private static volatile Guid[] _registeredKeys;
    }

    internal sealed class SendingPluginCacheEntry
    {
        public Guid Key;
        public ICommunitySendingPlugin Value;
        public bool HasValue;
        public Type Type;
    }
}

/*
 * Holds the ReceivingPluginsExecutionContext of the current asynchronous flow, using an AsyncLocal
 * Guid token as the key into a dictionary that all flows share. SetContext stores the context
 * under a fresh Guid. GetContext returns null when no token is set or its entry is gone, and Clear
 * removes the entry and resets the token.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Ralvevex.Netcore.Core.PluginInjection;

namespace Ralvevex.Netcore.Plugins.ExecutionContexts
{
    public sealed class ReceivingPluginsExecutionContextRegistry
    {
        private static readonly AsyncLocal<Guid?> _token = new AsyncLocal<Guid?>();
        private static readonly ConcurrentDictionary<Guid, ReceivingPluginsExecutionContext> _map =
            new ConcurrentDictionary<Guid, ReceivingPluginsExecutionContext>();

        public static void SetContext(ReceivingPluginsExecutionContext ctx)
        {
            var id = Guid.NewGuid();
            _map[id] = ctx;
            // The new token is seen by later code in this flow and by flows it starts, but not by
            // the caller of an async method that sets it.
            _token.Value = id;
        }

        public static ReceivingPluginsExecutionContext GetContext()
        {
            if (_token.Value is Guid id && _map.TryGetValue(id, out var ctx))
            {
                return ctx;
            }
            return null;
        }

        public static void Clear()
        {
            if (_token.Value is Guid id)
            {
                _map.TryRemove(id, out _);
            }
            _token.Value = null;
        }
    }
}

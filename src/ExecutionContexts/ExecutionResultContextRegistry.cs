/*
 * Keeps one execution context per asynchronous flow, using an AsyncLocal Guid token as the key
 * into a static dictionary that all flows share. AddContext stores a context and points the token
 * at it, GetContext follows the token, and Clear removes the entry and the token together.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Ralvevex.Netcore.Plugins.ExecutionContexts
{
    public sealed class ExecutionResultContextRegistry
    {
        private static readonly AsyncLocal<Guid?> _token = new AsyncLocal<Guid?>();
        private static readonly ConcurrentDictionary<Guid, IExecutionContext> _map =
            new ConcurrentDictionary<Guid, IExecutionContext>();

        public static void AddContext(IExecutionContext ctx)
        {
            // Each call makes a new Guid, so an entry this flow stored earlier stays in the map
            // unless Clear ran first.
            var id = Guid.NewGuid();
            _map[id] = ctx;
            _token.Value = id;
        }

        public static IExecutionContext GetContext()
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

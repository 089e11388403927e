/*
 * Tracks one execution context per async flow. AddContext stores the context in a shared static
 * map under a new Guid, and an AsyncLocal carries that Guid so GetContext in the same flow finds
 * it. Clear drops both the map entry and the Guid.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Ralvevex.Netcore.Plugins.ExecutionContexts {

    public sealed class ExecutionContextRegistry {

        private static readonly AsyncLocal<Guid?> _token =
            new AsyncLocal<Guid?>();

        private static readonly ConcurrentDictionary<Guid, IExecutionContext> _map = new ConcurrentDictionary<Guid, IExecutionContext>();

        public static void AddContext(IExecutionContext ctx) {
            var id = Guid.NewGuid();

            _map[id] = ctx;
            _token.Value = id;
        }

        public static IExecutionContext GetContext() {
            if (_token.Value is Guid id &&
                _map.TryGetValue(id, out var ctx))
                return ctx;

            // Returns null when this flow holds no Guid, or when its map entry has already been
            // removed.
            return null;
        }


        public static void Clear() {
            if(_token.Value is Guid id) {
                _map.TryRemove(id, out _);
            }
            _token.Value = null;
        }
    }
}

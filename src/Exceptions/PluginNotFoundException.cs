/*
 * Exception type created empty or with a message, with no extra state.
 */
using System;

namespace Ralvevex.Netcore.Plugins.Exceptions {
    public class PluginNotFoundException : Exception {
        public PluginNotFoundException() { }
        public PluginNotFoundException(string message) : base(message) { }
    }
}

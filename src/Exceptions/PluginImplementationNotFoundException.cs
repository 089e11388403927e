/*
 * Exception type created empty or with a message, storing nothing beyond the base class.
 */
using System;

namespace Ralvevex.Netcore.Plugins.Exceptions {
    public class PluginImplementationNotFoundException : Exception {
        public PluginImplementationNotFoundException() { }
        public PluginImplementationNotFoundException(string message) : base(message) { }
    }
}

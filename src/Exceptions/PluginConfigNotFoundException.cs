/*
 * Exception type that must be built with a message and adds no data of its own.
 */
using System;

namespace Ralvevex.Netcore.Plugins.Exceptions {
    public class PluginConfigNotFoundException : Exception {
        public PluginConfigNotFoundException(string message) : base(message) { }
    }
}

/*
 * Exception type built only with a message; it adds no other members.
 */
using System;

namespace Ralvevex.Netcore.Plugins.Exceptions {
    public class PluginSerializationException : Exception {
        public PluginSerializationException(string message) : base(message) { }
    }
}

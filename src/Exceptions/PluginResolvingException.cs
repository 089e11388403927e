/*
 * Exception type that requires a message and can wrap an inner exception, so the underlying cause
 * stays attached.
 */
using System;

namespace Ralvevex.Netcore.Plugins.Exceptions {
    public class PluginResolvingException : Exception {
        public PluginResolvingException(string message) : base(message) { }
        public PluginResolvingException(string message, Exception innerException) : base(message, innerException) { }
    }
}

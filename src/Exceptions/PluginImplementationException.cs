/*
 * Exception type built empty or with a message, adding no state of its own.
 */
using System;
namespace Ralvevex.Netcore.Plugins.Exceptions {
	public class PluginImplementationException: Exception {
        public PluginImplementationException() { }
        public PluginImplementationException(string message) : base(message) { }
    }
}

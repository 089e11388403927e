using System;

namespace Ralvevex.Netcore.Plugins.Exceptions {
    /// <summary>
    /// Wyjątek dla warstwy serwisów pluginów.
    /// </summary>
    public class PluginOperationException : Exception {
        /// <summary>
        /// A message is required; there is no parameterless constructor.
        /// </summary>
        public PluginOperationException(string message) : base(message) { }
        /// <summary>
        /// Keeps the underlying failure as InnerException, preserving its stack trace.
        /// </summary>
        public PluginOperationException(string message, Exception innerException) : base(message, innerException) { }
    }
}

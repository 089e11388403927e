using Ralvevex.Netcore.Plugins.Enums;
using Ralvevex.Netcore.Plugins.Interfaces;

namespace Ralvevex.Netcore.Plugins.Settings
{
    /// <summary>
    /// Base class for all plugin settings.
    /// All plugin configuration classes should inherit from this class.
    /// This allows the plugin system to extract plugin ID and type from any plugin.
    /// </summary>
    public abstract class BasePluginSettings
    {
        /// <summary>
        /// plugin's unique identifier.
        /// This is the core property that identifies a plugin type.
        /// </summary>
        public string PluginId { get; set; }

        /// <summary>
        /// Programming language of the plugin.
        /// This is the core property that identifies the programming language of the plugin.
        /// </summary>
        public PluginLangType PluginLangType { get; set; }
        
        /// <summary>
        /// Path to the plugin file.
        /// This is an optional property.
        /// </summary>
        public string PluginPath { get; set; } = string.Empty;

        /// <summary>
        /// Protected so settings are only created through a derived class.
        /// </summary>
        protected BasePluginSettings()
        {
        }
    }
}

/*
 * Keeps process-wide plugin registrations in three static thread-safe dictionaries. They hold
 * settings objects, singleton instances created once at registration, and transient mappings from
 * an interface to an implementation type that is instantiated anew on every resolve. Register
 * methods fill the dictionaries, Resolve and Get methods read them, and Reset swaps in empty ones.
 * The class constraints accept any class, so the interface-only rule is enforced by runtime
 * checks. A missing transient or singleton throws PluginImplementationNotFoundException, while
 * missing settings yield null.
 */
using System;
using System.Collections.Concurrent;
using Ralvevex.Netcore.Plugins.Interfaces;
using Ralvevex.Netcore.Plugins.Exceptions;
using Ralvevex.Netcore.Plugins.Settings;

namespace Ralvevex.Netcore.Plugins.Registries
{
    public static class PluginImplementationRegistry
    {
        /// <summary>
        /// Keyed by settings type, and also by plugin type when the two-type overload registers the
        /// same object.
        /// </summary>
        private static ConcurrentDictionary<Type, object> _pluginConfigurations = 
            new ConcurrentDictionary<Type, object>();
        
        /// <summary>
        /// Keyed by the implementation type, not the interface, so resolving must name the concrete
        /// class.
        /// </summary>
        private static ConcurrentDictionary<Type, object> _singletonImplementations = 
            new ConcurrentDictionary<Type, object>();
        
        /// <summary>
        /// Keyed by the interface's full name, so interfaces with equal full names from different
        /// assemblies share one entry.
        /// </summary>
        private static ConcurrentDictionary<string, Type> _transientImplementations = 
            new ConcurrentDictionary<string, Type>();
        
        public static void RegisterPluginTransientImplementation<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : TInterface
        {
            // The class constraint also admits classes, so the interface rule is checked here at
            // run time.
            if (!typeof(TInterface).IsInterface)
            {
                throw new ArgumentException($"{typeof(TInterface).Name} is not an interface. Only interfaces are allowed.");
            }

            // Registering again for the same interface replaces the mapping, and later resolves
            // create the new type.
            _transientImplementations[typeof(TInterface).FullName] = typeof(TImplementation);
        }
        
        public static TInterface ResolvePluginTransientImplementation<TInterface>()
            where TInterface : class
        {
            if (!typeof(TInterface).IsInterface)
            {
                throw new ArgumentException($"{typeof(TInterface).Name} is not an interface. Only interfaces are allowed.");
            }

            if (!_transientImplementations.TryGetValue(typeof(TInterface).FullName, out var implementationType))
            {
                throw new PluginImplementationNotFoundException($"No transient implementation registered for {typeof(TInterface).FullName}.");
            }
            
            // Needs a public parameterless constructor; otherwise Activator throws
            // MissingMethodException, and an exception thrown by the constructor itself arrives
            // wrapped in TargetInvocationException.
            return Activator.CreateInstance(implementationType) as TInterface 
                   ?? throw new PluginImplementationNotFoundException($"Could not instantiate {implementationType.FullName}.");
        }
        
        /// <summary>
        /// A call with no arguments binds to the parameterless overload. With arguments such as
        /// ("a", 2), Activator picks a constructor that matches their runtime types, for example
        /// (string, int).
        /// </summary>
        public static TInterface ResolvePluginTransientImplementation<TInterface>(params object[] constructorArgs)
            where TInterface : class
        {
            if (!typeof(TInterface).IsInterface)
            {
                throw new ArgumentException($"{typeof(TInterface).Name} is not an interface. Only interfaces are allowed.");
            }

            if (!_transientImplementations.TryGetValue(typeof(TInterface).FullName, out var implementationType))
            {
                throw new PluginImplementationNotFoundException($"No transient implementation registered for {typeof(TInterface).FullName}.");
            }
            
            return Activator.CreateInstance(implementationType, constructorArgs) as TInterface 
                   ?? throw new PluginImplementationNotFoundException($"Could not instantiate {implementationType.FullName}.");
        }
        
        public static void RegisterPluginConfiguration<TSettings>(TSettings settings)
            where TSettings : BasePluginSettings
        {
            // The key is the generic argument, not the object's runtime type, so a settings object
            // registered as its base type is found only under that base type.
            _pluginConfigurations[typeof(TSettings)] = settings;
        }
        
        public static TSettings GetPluginConfiguration<TSettings>()
            where TSettings : BasePluginSettings
        {
            if (_pluginConfigurations.TryGetValue(typeof(TSettings), out var configuration))
            {
                if (configuration is TSettings settings)
                {
                    return settings;
                }
            }
            
            // Null when nothing usable is registered under TSettings; a missing configuration does
            // not throw.
            return default(TSettings);
        }
        
        /// <summary>
        /// Keeps the settings under their settings type and also under the plugin type, which is
        /// the key IsPluginConfigurationAvailable looks up.
        /// </summary>
        internal static void RegisterPluginConfiguration<TCommunityPlugin, TSettings>(TSettings settings)
            where TCommunityPlugin : ICommunityPlugin
            where TSettings : BasePluginSettings
        {
            RegisterPluginConfiguration(settings);
            _pluginConfigurations[typeof(TCommunityPlugin)] = settings;
        }

        internal static bool IsPluginConfigurationAvailable<TCommunityPlugin>()
        where TCommunityPlugin : ICommunityPlugin
        {
            // Looks up by the plugin type, under which the plugin's registration keeps its
            // settings; a plugin registered without settings has none available.
            return _pluginConfigurations.TryGetValue(typeof(TCommunityPlugin), out var configuration)
                   && configuration != null;
        }

        /// <summary>
        /// The instance is built once here, so every resolve returns that same object, and any
        /// constructor failure surfaces at registration.
        /// </summary>
        internal static void RegisterPluginSingletonImplementation<TInterface, TImplementation>()
            where TInterface : class
            where TImplementation : TInterface, new()
        {
            if (!typeof(TInterface).IsInterface)
            {
                throw new ArgumentException($"{typeof(TInterface).Name} is not an interface. Only interfaces are allowed.");
            }
            
            var instance = new TImplementation();
            // Stored under TImplementation only; TInterface serves just the interface check and
            // the assignability constraint.
            _singletonImplementations[typeof(TImplementation)] = instance;
        }

        internal static void RegisterPluginSingletonImplementation<TInterface, TImplementation>(params object[] constructorArgs)
            where TInterface : class
            where TImplementation : TInterface
        {
            if (!typeof(TInterface).IsInterface)
            {
                throw new ArgumentException($"{typeof(TInterface).Name} is not an interface. Only interfaces are allowed.");
            }
            
            // Picks the constructor that matches the runtime types of constructorArgs; with no
            // match, Activator throws MissingMethodException.
            var instance = Activator.CreateInstance(typeof(TImplementation), constructorArgs) ??
                           throw new PluginImplementationException($"Could not create instance of {typeof(TImplementation).FullName}.");
            
            _singletonImplementations[typeof(TImplementation)] = instance;
        }

        internal static TImplementation ResolvePluginSingletonImplementation<TImplementation>()
            where TImplementation : class
        {
            // Must be called with the concrete type used at registration; resolving by the
            // interface finds nothing and throws.
            if (_singletonImplementations.TryGetValue(typeof(TImplementation), out var instance))
            {
                if (instance is TImplementation typedInstance)
                {
                    return typedInstance;
                }
                
                throw new PluginImplementationNotFoundException($"No singleton implementation registered for {typeof(TImplementation).FullName} not found.");
            }
            
            throw new PluginImplementationNotFoundException($"No singleton implementation registered for {typeof(TImplementation).FullName} not found.");
        }
        
        /// <summary>
        /// Replaces all three stores with empty ones rather than clearing them. Objects already
        /// resolved stay usable, but every registration, singletons included, must be made again.
        /// </summary>
        public static void Reset()
        {
            _pluginConfigurations = 
                new ConcurrentDictionary<Type, object>();
            
            _singletonImplementations = 
                new ConcurrentDictionary<Type, object>();
        
            _transientImplementations = 
                new ConcurrentDictionary<string, Type>();
        }
    }
}

/*
 * Tests PluginRegistry. A receiving plugin is one shared instance until Freeze(true), after which
 * every resolve builds a new one. Sending plugins are kept by runtime context id, and the lookup
 * on a miss returns false with a null out value. Reset forgets every registration. Registering a
 * receiving plugin with settings also stores them in PluginImplementationRegistry, so both
 * registries are reset before each test.
 */
using System;
using Ralvevex.Netcore.Plugins.Enums;
using Ralvevex.Netcore.Plugins.Exceptions;
using Ralvevex.Netcore.Plugins.Interfaces;
using Ralvevex.Netcore.Plugins.Registries;
using Xunit;

namespace Ralvevex.Netcore.Plugins.Tests
{
    public class PluginRegistryTests
    {
        /// <summary>
        /// The ids are static and shared by all tests; reusing them is fine only because the
        /// constructor resets the registries first.
        /// </summary>
        private static readonly Guid JvmId = Guid.NewGuid();
        private static readonly Guid PyId = Guid.NewGuid();

        public PluginRegistryTests()
        {
            PluginRegistry.Reset();
            // Also reset because RegisterReceivingPlugin with settings writes into this registry.
            PluginImplementationRegistry.Reset();
        }

        [Fact]
        public void ReceivingPluginIsOneInstanceUntilTransientFreeze()
        {
            PluginRegistry.RegisterReceivingPlugin<EchoPlugin>();

            Assert.True(PluginRegistry.HasReceivingPlugin);
            var first = PluginRegistry.ResolveReceivingPlugin();
            Assert.IsType<EchoPlugin>(first);
            // Before Freeze(true), each resolve returns the same instance.
            Assert.Same(first, PluginRegistry.ResolveReceivingPlugin());

            // Freeze(true) switches to transient mode: every resolve builds a new EchoPlugin,
            // distinct from the earlier instance and from each other.
            PluginRegistry.Freeze(true);
            var transient = PluginRegistry.ResolveReceivingPlugin();
            Assert.IsType<EchoPlugin>(transient);
            Assert.NotSame(first, transient);
            Assert.NotSame(transient, PluginRegistry.ResolveReceivingPlugin());
        }

        [Fact]
        public void ResolveReceivingPluginWithNoneRegisteredThrows()
        {
            Assert.False(PluginRegistry.HasReceivingPlugin);
            // With nothing registered, resolving throws PluginResolvingException rather than
            // returning null.
            Assert.Throws<PluginResolvingException>(() => PluginRegistry.ResolveReceivingPlugin());
        }

        [Fact]
        public void ReceivingPluginSettingsAreKept()
        {
            var settings = new EchoSettings { PluginId = "echo", PluginLangType = PluginLangType.Python };

            PluginRegistry.RegisterReceivingPlugin<EchoPlugin, EchoSettings>(settings);

            Assert.Same(settings, PluginImplementationRegistry.GetPluginConfiguration<EchoSettings>());
            // Availability is asked by plugin type, and is true here because EchoPlugin was
            // registered together with settings.
            Assert.True(PluginImplementationRegistry.IsPluginConfigurationAvailable<EchoPlugin>());

            PluginRegistry.RegisterReceivingPlugin<FailingPlugin>();
            // FailingPlugin was registered without settings, so no configuration is available for
            // it.
            Assert.False(PluginImplementationRegistry.IsPluginConfigurationAvailable<FailingPlugin>());
        }

        [Fact]
        public void SendingPluginsAreKeptPerRuntimeContextId()
        {
            PluginRegistry.RegisterSendingPlugin<JvmSender>(JvmId);
            PluginRegistry.RegisterSendingPlugin<PySender>(PyId);
            // Uses plain Freeze, so each id keeps one instance; the transient case is covered in
            // the next test.
            PluginRegistry.Freeze();

            Assert.True(PluginRegistry.TryGetSendingPlugin(JvmId, out var jvm));
            Assert.IsType<JvmSender>(jvm);
            Assert.True(PluginRegistry.TryGetSendingPlugin(PyId, out var py));
            Assert.IsType<PySender>(py);
            Assert.True(PluginRegistry.ArePluginsRegistredForRuntime(JvmId));
            Assert.True(PluginRegistry.ArePluginsRegistredForRuntime(PyId));

            var unknown = Guid.NewGuid();
            // A miss returns false and sets the out value to null.
            Assert.False(PluginRegistry.TryGetSendingPlugin(unknown, out var none));
            Assert.Null(none);
            Assert.False(PluginRegistry.ArePluginsRegistredForRuntime(unknown));
        }

        [Fact]
        public void TransientSendingPluginsAreNewInstancesOfTheIdsOwnType()
        {
            PluginRegistry.RegisterSendingPlugin<JvmSender>(JvmId);
            PluginRegistry.RegisterSendingPlugin<PySender>(PyId);
            // In transient mode, each lookup builds a new instance of the type registered for that
            // id, never the type of another id.
            PluginRegistry.Freeze(true);

            Assert.True(PluginRegistry.TryGetSendingPlugin(JvmId, out var jvm));
            Assert.True(PluginRegistry.TryGetSendingPlugin(JvmId, out var jvmAgain));
            Assert.IsType<JvmSender>(jvm);
            Assert.IsType<JvmSender>(jvmAgain);
            Assert.NotSame(jvm, jvmAgain);
            Assert.True(PluginRegistry.TryGetSendingPlugin(PyId, out var py));
            Assert.IsType<PySender>(py);
            Assert.False(PluginRegistry.TryGetSendingPlugin(Guid.NewGuid(), out var none));
            Assert.Null(none);
        }

        [Fact]
        public void ResetForgetsEveryPlugin()
        {
            PluginRegistry.RegisterReceivingPlugin<EchoPlugin>();
            PluginRegistry.RegisterSendingPlugin<JvmSender>(JvmId);
            PluginRegistry.Freeze();

            // Reset also applies after Freeze and leaves no receiving plugin and no sending plugin
            // for any id.
            PluginRegistry.Reset();

            Assert.False(PluginRegistry.HasReceivingPlugin);
            Assert.False(PluginRegistry.TryGetSendingPlugin(JvmId, out _));
            Assert.False(PluginRegistry.ArePluginsRegistredForRuntime(JvmId));
        }
    }
}

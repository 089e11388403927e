/*
 * Tests the transient implementation registry and its settings store. Interface-to-class mappings
 * build a new object on every resolve, passing any given arguments to the constructor. A class
 * given where an interface is expected is rejected with ArgumentException, and a missing mapping
 * raises PluginImplementationNotFoundException. Settings persist until Reset, which also drops the
 * mappings.
 */
using System;
using Ralvevex.Netcore.Plugins.Exceptions;
using Ralvevex.Netcore.Plugins.Registries;
using Xunit;

namespace Ralvevex.Netcore.Plugins.Tests
{
    public class PluginImplementationRegistryTests
    {
        public PluginImplementationRegistryTests()
        {
            // xUnit creates a new instance of the class for each test, so this resets the static
            // registry before every test.
            PluginImplementationRegistry.Reset();
        }

        [Fact]
        public void TransientImplementationIsBuiltAnewEachResolve()
        {
            PluginImplementationRegistry.RegisterPluginTransientImplementation<IGreeter, Greeter>();

            var first = PluginImplementationRegistry.ResolvePluginTransientImplementation<IGreeter>();
            Assert.IsType<Greeter>(first);
            Assert.Equal("hello", first.Greet());
            // A second resolve gives a different object, which proves the mapping is transient and
            // not cached.
            Assert.NotSame(first, PluginImplementationRegistry.ResolvePluginTransientImplementation<IGreeter>());
            // The argument "hi" selects Greeter(string), so Greet returns "hi" instead of the
            // default "hello".
            Assert.Equal("hi", PluginImplementationRegistry.ResolvePluginTransientImplementation<IGreeter>("hi").Greet());
        }

        [Fact]
        public void ClassInPlaceOfInterfaceThrows()
        {
            // Both registering and resolving reject a class where an interface type is required,
            // with or without constructor arguments.
            Assert.Throws<ArgumentException>(() =>
                PluginImplementationRegistry.RegisterPluginTransientImplementation<Greeter, Greeter>());
            Assert.Throws<ArgumentException>(() =>
                PluginImplementationRegistry.ResolvePluginTransientImplementation<Greeter>());
            Assert.Throws<ArgumentException>(() =>
                PluginImplementationRegistry.ResolvePluginTransientImplementation<Greeter>("hi"));
        }

        [Fact]
        public void ResolveWithNothingRegisteredThrows()
        {
            Assert.Throws<PluginImplementationNotFoundException>(() =>
                PluginImplementationRegistry.ResolvePluginTransientImplementation<IGreeter>());
            Assert.Throws<PluginImplementationNotFoundException>(() =>
                PluginImplementationRegistry.ResolvePluginTransientImplementation<IGreeter>("hi"));
        }

        [Fact]
        public void SettingsAreKeptUntilReset()
        {
            // A settings type never registered reads as null rather than throwing.
            Assert.Null(PluginImplementationRegistry.GetPluginConfiguration<EchoSettings>());

            var settings = new EchoSettings { PluginId = "echo" };
            PluginImplementationRegistry.RegisterPluginConfiguration(settings);
            PluginImplementationRegistry.RegisterPluginTransientImplementation<IGreeter, Greeter>();
            Assert.Same(settings, PluginImplementationRegistry.GetPluginConfiguration<EchoSettings>());

            PluginImplementationRegistry.Reset();

            Assert.Null(PluginImplementationRegistry.GetPluginConfiguration<EchoSettings>());
            // Reset clears the implementation mappings as well as the settings.
            Assert.Throws<PluginImplementationNotFoundException>(() =>
                PluginImplementationRegistry.ResolvePluginTransientImplementation<IGreeter>());
        }
    }
}

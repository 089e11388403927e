/*
 * Test doubles shared by the test classes. These include receiving plugins that record or throw,
 * sending plugins that return their own id, a settings type, and an interface with a class that
 * takes an optional greeting. Each double does one fixed thing, so the tests can assert exact
 * results.
 */
using System;
using Ralvevex.Netcore.Plugins.ExecutionContexts;
using Ralvevex.Netcore.Plugins.Interfaces;
using Ralvevex.Netcore.Plugins.Models;
using Ralvevex.Netcore.Plugins.Settings;
using Xunit;

// The registries are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ralvevex.Netcore.Plugins.Tests
{
    public class Result : IExecutionContext
    {
        /// <summary>
        /// Public fields so tests can compare what a plugin was given.
        /// </summary>
        public object Payload;
        public ExecutionTarget Target;
    }

    public class EchoPlugin : ICommunityReceivingPlugin
    {
        /// <summary>
        /// Overwritten on each Execute, so it holds only the latest call's result.
        /// </summary>
        public Result Returned;

        public string PluginId => "echo";

        public IExecutionContext Execute(object commandPayload, ExecutionTarget executionTarget)
        {
            Returned = new Result { Payload = commandPayload, Target = executionTarget };
            return Returned;
        }
    }

    public class FailingPlugin : ICommunityReceivingPlugin
    {
        public string PluginId => "failing";

        public IExecutionContext Execute(object commandPayload, ExecutionTarget executionTarget)
        {
            // Always throws; the message is compared exactly in
            // ReceivingPluginsExecutionContextTests.
            throw new InvalidOperationException("plugin failed");
        }
    }

    public class JvmSender : ICommunitySendingPlugin
    {
        public string PluginId => "jvm";
        /// <summary>
        /// Returns the id, so a test can tell which sender it got.
        /// </summary>
        public object Execute() => PluginId;
    }

    public class PySender : ICommunitySendingPlugin
    {
        public string PluginId => "py";
        public object Execute() => PluginId;
    }

    public class EchoSettings : BasePluginSettings
    {
    }

    public interface IGreeter
    {
        string Greet();
    }

    public class Greeter : IGreeter
    {
        private readonly string _greeting;

        /// <summary>
        /// Resolving with no arguments goes through this constructor and greets with "hello"; an
        /// argument goes to the string constructor.
        /// </summary>
        public Greeter() : this("hello") { }
        public Greeter(string greeting) { _greeting = greeting; }

        public string Greet() => _greeting;
    }
}

/*
 * Demonstrates the plugin library's static registries in one run. It registers a receiving plugin
 * with settings, maps sending plugins to runtime ids, resets, resolves transient implementations,
 * registers settings again, runs receiving plugins through an execution context, and stores a
 * context for the current flow. Every step reads or writes shared static state, so the order of
 * the blocks in Main matters. For example, the reset makes HasReceivingPlugin false before the
 * later blocks run.
 */
using System;
using System.Threading.Tasks;
using Ralvevex.Netcore.Core.PluginInjection;
using Ralvevex.Netcore.Plugins.Enums;
using Ralvevex.Netcore.Plugins.ExecutionContexts;
using Ralvevex.Netcore.Plugins.Interfaces;
using Ralvevex.Netcore.Plugins.Models;
using Ralvevex.Netcore.Plugins.Registries;
using Ralvevex.Netcore.Plugins.Settings;

namespace Ralvevex.Netcore.Plugins.Examples
{
    public class CallResult : IExecutionContext
    {
        public string Text { get; set; }
    }

    public class LoggingPlugin : ICommunityReceivingPlugin
    {
        /// <summary>
        /// Virtual so TimingPlugin can change the id while reusing Execute's message format.
        /// </summary>
        public virtual string PluginId => "logging";

        public IExecutionContext Execute(object commandPayload, ExecutionTarget executionTarget)
        {
            // With payload "payload" and target Math.Abs this builds "logging: payload ->
            // Math.Abs", or "timing: ..." when called on a TimingPlugin.
            return new CallResult { Text = $"{PluginId}: {commandPayload} -> {executionTarget.TargetType.Name}.{executionTarget.TargetMethod.Name}" };
        }
    }

    public class TimingPlugin : LoggingPlugin
    {
        public override string PluginId => "timing";
    }

    public class JvmSendingPlugin : ICommunitySendingPlugin
    {
        public string PluginId => "jvm-sender";
        public object Execute() => "to the JVM";
    }

    public class PythonSendingPlugin : ICommunitySendingPlugin
    {
        public string PluginId => "python-sender";
        public object Execute() => "to Python";
    }

    public class LoggingSettings : BasePluginSettings
    {
    }

    public interface IClock
    {
        string Now();
    }

    public class FixedClock : IClock
    {
        private readonly string _time;

        /// <summary>
        /// The parameterless constructor serves a resolve with no arguments; a resolve given
        /// "18:30" is built through the string constructor.
        /// </summary>
        public FixedClock() : this("12:00") { }
        public FixedClock(string time) { _time = time; }

        public string Now() => _time;
    }

    public static class Program
    {
        public static async Task Main()
        {
            // Receiving plugin
            PluginRegistry.RegisterReceivingPlugin<LoggingPlugin, LoggingSettings>(new LoggingSettings { PluginId = "logging", PluginLangType = PluginLangType.Netcore });
            // Settings passed to RegisterReceivingPlugin are read back through
            // PluginImplementationRegistry, looked up by the settings type.
            var settings = PluginImplementationRegistry.GetPluginConfiguration<LoggingSettings>();
            Console.WriteLine($"receiving plugin: {PluginRegistry.ResolveReceivingPlugin().PluginId}, settings: {settings.PluginId} ({settings.PluginLangType})");

            // Sending plugins per runtime context id
            var jvmId = Guid.NewGuid();
            var pythonId = Guid.NewGuid();
            PluginRegistry.RegisterSendingPlugin<JvmSendingPlugin>(jvmId);
            PluginRegistry.RegisterSendingPlugin<PythonSendingPlugin>(pythonId);
            // Freeze is called before the lookups, as the tests also do; Freeze(true) would make
            // each lookup build a new instance.
            PluginRegistry.Freeze();
            // The third id is a fresh Guid that was never registered, so its line prints "none"
            // and "registered: False".
            foreach (var id in new[] { jvmId, pythonId, Guid.NewGuid() })
            {
                bool found = PluginRegistry.TryGetSendingPlugin(id, out var sender);
                // The found flag guards the call, because on a miss sender comes back null.
                Console.WriteLine($"sending plugin for {id}: {(found ? sender.Execute() : "none")}, registered: {PluginRegistry.ArePluginsRegistredForRuntime(id)}");
            }

            // Reset
            PluginRegistry.Reset();
            // Prints False, because Reset dropped the receiving plugin registered above.
            Console.WriteLine($"after reset, receiving plugin registered: {PluginRegistry.HasReceivingPlugin}");

            // Transient implementations
            PluginImplementationRegistry.RegisterPluginTransientImplementation<IClock, FixedClock>();
            // The first resolve prints "12:00" from the default constructor, and the second prints
            // "18:30" from the string one.
            Console.WriteLine($"clock: {PluginImplementationRegistry.ResolvePluginTransientImplementation<IClock>().Now()}, " +
                              $"with arguments: {PluginImplementationRegistry.ResolvePluginTransientImplementation<IClock>("18:30").Now()}");

            // Plugin settings
            PluginImplementationRegistry.RegisterPluginConfiguration(new LoggingSettings { PluginId = "logging-v2", PluginLangType = PluginLangType.Python });
            settings = PluginImplementationRegistry.GetPluginConfiguration<LoggingSettings>();
            Console.WriteLine($"settings: {settings.PluginId} ({settings.PluginLangType})");

            // Running receiving plugins
            var context = new ReceivingPluginsExecutionContext();
            context.AddPluginImplementation(new LoggingPlugin());
            context.AddPluginImplementation(new TimingPlugin());
            context.SetPluginPayload("payload");
            ReceivingPluginsExecutionContextRegistry.SetContext(context);
            // The int[] parameter list picks one overload; GetMethod by name alone would throw
            // AmbiguousMatchException, because Math.Abs has several.
            ReceivingPluginsExecutionContextRegistry.GetContext().Execute(typeof(Math), typeof(Math).GetMethod(nameof(Math.Abs), new[] { typeof(int) }));
            // The stored result is that of the last plugin added, TimingPlugin, so this prints
            // "result: timing: payload -> Math.Abs".
            Console.WriteLine($"result: {((CallResult)ExecutionResultContextRegistry.GetContext()).Text}");

            // Per-flow contexts
            ExecutionContextRegistry.AddContext(new CallResult { Text = "call context" });
            // The work started by Task.Run still sees the context added before it started.
            string seen = await Task.Run(() => ((CallResult)ExecutionContextRegistry.GetContext()).Text);
            ExecutionContextRegistry.Clear();
            // After Clear, GetContext returns null, so the ?? fallback prints "null".
            Console.WriteLine($"context in started work: {seen}, after clear: {ExecutionContextRegistry.GetContext() ?? (object)"null"}");
        }
    }
}

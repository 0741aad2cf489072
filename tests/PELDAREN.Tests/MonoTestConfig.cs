using System;
using System.Configuration;
using System.IO;
using System.Net.Configuration;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xunit.Abstractions;
using Xunit.Sdk;

// One test at a time: the tests share one database, and Mono 6.8 crashed now and then (in its metadata reader) when
// two tests loaded the Entity Framework model at once.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
[assembly: Xunit.TestFramework("PELDAREN.Tests.MonoTestConfig", "PELDAREN.Tests")]

namespace PELDAREN.Tests
{
    /// <summary>
    /// Runs once in the tests' AppDomain before any test. On Mono, System.Web's HttpRuntime (started by the route
    /// tests) swaps ConfigurationManager over to web configuration, which outside a web host reads machine.config
    /// alone: App.config's connection strings and its Npgsql DbProviderFactories entry vanish. HttpRuntime is started
    /// here first, and the application configuration put back, so every test reads App.config. The mail pickup folder
    /// App.config names is made here too, before any test sends mail.
    /// </summary>
    public class MonoTestConfig : XunitTestFramework
    {
        public MonoTestConfig(IMessageSink messageSink)
            : base(messageSink)
        {
            RuntimeHelpers.RunClassConstructor(typeof(System.Web.HttpRuntime).TypeHandle);
            var system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            if (system != null && system.GetValue(null).GetType().FullName == "System.Web.Configuration.HttpConfigurationSystem")
                system.SetValue(null, Activator.CreateInstance(typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true));
            Directory.CreateDirectory(((SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp")).SpecifiedPickupDirectory.PickupDirectoryLocation);
        }
    }
}

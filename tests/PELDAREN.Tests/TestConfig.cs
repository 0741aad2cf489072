using System;
using System.Configuration;
using System.Reflection;
using Xunit;

// One test at a time: the configuration Keep() restores is the whole process's.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELDAREN.Tests
{
    /// <summary>
    /// Mono swaps the process's configuration for ASP.NET's the first time something looks at System.Web
    /// outside a web host (routing does, and Entity Framework when it loads its model); the swapped one
    /// doesn't read the tests' App.config. Keep() puts a configuration over App.config back, as the site
    /// keeps its Web.config; call it before code that reads connection strings or mail settings.
    /// </summary>
    static class TestConfig
    {
        public static void Keep()
        {
            Type client = typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem");
            typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, Activator.CreateInstance(client, true));
        }
    }
}

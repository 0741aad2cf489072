// Stand-in for Microsoft.Owin.OwinStartupAttribute (package Microsoft.Owin): names the startup class whose
// Configuration(IAppBuilder) OwinHttpModule runs once at application start.
using System;

namespace Microsoft.Owin
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class OwinStartupAttribute : Attribute
    {
        public OwinStartupAttribute(Type startupType)
        {
            StartupType = startupType;
        }

        public Type StartupType { get; private set; }
    }
}

// Stand-in for Owin.IAppBuilder (package Owin): what the startup class registers. Here it is a set of named
// properties that the host reads: cookie sign-in options (UseCookieAuthentication) and per-request factories
// (a Func<IOwinContext, object> under the key that IOwinContext.Get<T>(key) asks for).
using System.Collections.Generic;

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }
    }
}

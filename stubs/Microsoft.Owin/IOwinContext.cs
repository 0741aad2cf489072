// Stand-in for Microsoft.Owin.IOwinContext (package Microsoft.Owin): per-request values and the authentication manager.
using Microsoft.Owin.Security;

namespace Microsoft.Owin
{
    public interface IOwinContext
    {
        IAuthenticationManager Authentication { get; }

        T Get<T>(string key);

        IOwinContext Set<T>(string key, T value);
    }
}

// Stand-in for Microsoft.AspNet.Identity.Owin.IdentityFactoryOptions<T> (package Microsoft.AspNet.Identity.Owin): handed
// to a per-request factory registered with CreatePerOwinContext; the program's factories read nothing from it.
using System;

namespace Microsoft.AspNet.Identity.Owin
{
    public class IdentityFactoryOptions<T> where T : IDisposable
    {
    }
}

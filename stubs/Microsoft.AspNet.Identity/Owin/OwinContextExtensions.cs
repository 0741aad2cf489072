// Stand-in for Microsoft.AspNet.Identity.Owin.OwinContextExtensions (package Microsoft.AspNet.Identity.Owin): the
// request's object of a type registered with CreatePerOwinContext (made on first use).
using Microsoft.Owin;

namespace Microsoft.AspNet.Identity.Owin
{
    public static class OwinContextExtensions
    {
        public static T Get<T>(this IOwinContext context)
        {
            return context.Get<T>(Key<T>());
        }

        public static TManager GetUserManager<TManager>(this IOwinContext context)
        {
            return context.Get<TManager>();
        }

        internal static string Key<T>()
        {
            return "AspNet.Identity.Owin:" + typeof(T).AssemblyQualifiedName;
        }
    }
}

// Stand-in for Owin.CookieAuthenticationExtensions (package Microsoft.Owin.Security.Cookies): UseCookieAuthentication
// registers a sign-in cookie for the requests of the application (AuthenticationManager, OwinHttpModule).
using System.Collections.Generic;
using Microsoft.Owin.Security.Cookies;

namespace Owin
{
    /// <summary>
    /// Only appends the options to a list in app.Properties, read back by Registered; the library
    /// adds cookie middleware to the pipeline.
    /// </summary>
    public static class CookieAuthenticationExtensions
    {
        private const string Key = "Microsoft.Owin.Security.Cookies";

        public static IAppBuilder UseCookieAuthentication(this IAppBuilder app, CookieAuthenticationOptions options)
        {
            object list;
            if (!app.Properties.TryGetValue(Key, out list))
                app.Properties[Key] = list = new List<CookieAuthenticationOptions>();
            ((List<CookieAuthenticationOptions>)list).Add(options);
            return app;
        }

        internal static IEnumerable<CookieAuthenticationOptions> Registered(IAppBuilder app)
        {
            object list;
            return app.Properties.TryGetValue(Key, out list) ? (List<CookieAuthenticationOptions>)list : new List<CookieAuthenticationOptions>();
        }
    }
}

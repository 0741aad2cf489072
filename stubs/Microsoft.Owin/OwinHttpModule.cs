// Stand-in for the host of package Microsoft.Owin.Host.SystemWeb, registered in Web.config (system.web/httpModules).
// At application start it runs the program's startup class once: the class named by [assembly: OwinStartup(typeof(X))],
// else a class named Startup, with a public Configuration(IAppBuilder), in a loaded assembly that uses this one.
// On each request it turns the forms authentication ticket (written by AuthenticationManager.SignIn) back into a
// ClaimsPrincipal in HttpContext.User, and at the end it disposes the per-request objects the request made.
using System;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Security;
using Microsoft.Owin.Builder;
using Microsoft.Owin.Security.Cookies;
using Owin;

namespace Microsoft.Owin.Host.SystemWeb
{
    public sealed class OwinHttpModule : IHttpModule
    {
        private static readonly object Gate = new object();
        private static IAppBuilder app;

        internal static IAppBuilder App
        {
            get
            {
                lock (Gate)
                    return app ?? (app = Start());
            }
        }

        public void Init(HttpApplication context)
        {
            lock (Gate)
                app = app ?? Start();
            context.PostAuthenticateRequest += (sender, e) => Authenticate(((HttpApplication)sender).Context);
            context.EndRequest += (sender, e) =>
            {
                var owin = ((HttpApplication)sender).Context.Items[OwinContext.ItemKey] as OwinContext;
                if (owin != null)
                    owin.DisposeMade();
            };
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Forms authentication sets a FormsIdentity only for a valid ticket. Only its Ticket is read: Mono's
        /// FormsIdentity is no ClaimsIdentity, so its other members must not be called through the class.
        /// </summary>
        private static void Authenticate(HttpContext context)
        {
            var forms = context.User == null ? null : context.User.Identity as FormsIdentity;
            if (forms != null && !string.IsNullOrEmpty(forms.Ticket.UserData))
                context.User = new System.Security.Claims.ClaimsPrincipal(CookieTicket.Read(forms.Ticket));
        }

        private static IAppBuilder Start()
        {
            var builder = new AppBuilder();
            var startup = FindStartup();
            if (startup != null)
                startup.GetMethod("Configuration", new[] { typeof(IAppBuilder) }).Invoke(Activator.CreateInstance(startup), new object[] { builder });
            return builder;
        }

        private static Type FindStartup()
        {
            string self = typeof(IAppBuilder).Assembly.GetName().Name;
            var users = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == self)).ToList();
            var named = users.Select(a => a.GetCustomAttribute<OwinStartupAttribute>()).FirstOrDefault(s => s != null);
            if (named != null)
                return named.StartupType;
            return users.SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == "Startup" && t.GetMethod("Configuration", new[] { typeof(IAppBuilder) }) != null);
        }
    }
}

// Stand-in for Owin.AppBuilderExtensions (package Microsoft.AspNet.Identity.Owin): CreatePerOwinContext registers a
// factory of T; each request makes its own T on first IOwinContext.Get<T>() and disposes it at the end of the request.
using System;
using Microsoft.AspNet.Identity.Owin;
using Microsoft.Owin;

namespace Owin
{
    public static class AppBuilderExtensions
    {
        public static IAppBuilder CreatePerOwinContext<T>(this IAppBuilder app, Func<T> createCallback) where T : class, IDisposable
        {
            return app.CreatePerOwinContext<T>((options, context) => createCallback());
        }

        public static IAppBuilder CreatePerOwinContext<T>(this IAppBuilder app, Func<IdentityFactoryOptions<T>, IOwinContext, T> createCallback)
            where T : class, IDisposable
        {
            var options = new IdentityFactoryOptions<T>();
            app.Properties[OwinContextExtensions.Key<T>()] = (Func<IOwinContext, object>)(context => createCallback(options, context));
            return app;
        }
    }
}

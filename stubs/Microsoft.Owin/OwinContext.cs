// Stand-in for Microsoft.Owin.OwinContext (package Microsoft.Owin), kept in HttpContext.Items for one request.
// A value asked for by key and not set yet is made by the factory the startup registered under that key; the values
// made so are disposed at the end of the request (OwinHttpModule), last made first.
using System;
using System.Collections.Generic;
using System.Web;
using Microsoft.Owin.Security;
using Owin;

namespace Microsoft.Owin
{
    public class OwinContext : IOwinContext
    {
        internal const string ItemKey = "owin.Context";
        private readonly IAppBuilder app;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly List<IDisposable> made = new List<IDisposable>();

        internal OwinContext(HttpContextBase http, IAppBuilder app)
        {
            this.app = app;
            Authentication = new AuthenticationManager(http, app);
        }

        public IAuthenticationManager Authentication { get; private set; }

        public T Get<T>(string key)
        {
            object value;
            if (!values.TryGetValue(key, out value))
            {
                object factory;
                if (!app.Properties.TryGetValue(key, out factory) || !(factory is Func<IOwinContext, object>))
                    return default(T);
                value = ((Func<IOwinContext, object>)factory)(this);
                values[key] = value;
                if (value is IDisposable)
                    made.Add((IDisposable)value);
            }
            return (T)value;
        }

        public IOwinContext Set<T>(string key, T value)
        {
            values[key] = value;
            return this;
        }

        internal void DisposeMade()
        {
            for (int i = made.Count - 1; i >= 0; i--)
                made[i].Dispose();
            made.Clear();
        }
    }
}

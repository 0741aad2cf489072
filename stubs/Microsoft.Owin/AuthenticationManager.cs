// Stand-in for Microsoft.Owin.Security.AuthenticationManager (package Microsoft.Owin). The sign-in cookie is System.Web's
// forms authentication cookie: SignIn writes a FormsAuthenticationTicket for the identity's name whose UserData carries
// its claims (CookieTicket), with the timeout, path and name of Web.config's <forms>; SignOut expires that cookie.
// Only identities whose AuthenticationType a UseCookieAuthentication registered are signed in or out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Web;
using System.Web.Security;
using Microsoft.Owin.Security.Cookies;
using Owin;

namespace Microsoft.Owin.Security
{
    internal sealed class AuthenticationManager : IAuthenticationManager
    {
        private readonly HttpContextBase http;
        private readonly IAppBuilder app;

        internal AuthenticationManager(HttpContextBase http, IAppBuilder app)
        {
            this.http = http;
            this.app = app;
        }

        public ClaimsPrincipal User
        {
            get { return http.User as ClaimsPrincipal; }
        }

        public void SignIn(params ClaimsIdentity[] identities)
        {
            SignIn(new AuthenticationProperties(), identities);
        }

        public void SignIn(AuthenticationProperties properties, params ClaimsIdentity[] identities)
        {
            foreach (var identity in identities.Where(i => CookieTypes().Contains(i.AuthenticationType)))
            {
                var cookie = FormsAuthentication.GetAuthCookie(identity.Name, properties.IsPersistent);
                var ticket = FormsAuthentication.Decrypt(cookie.Value);
                cookie.Value = FormsAuthentication.Encrypt(new FormsAuthenticationTicket(ticket.Version, ticket.Name,
                    ticket.IssueDate, ticket.Expiration, ticket.IsPersistent, CookieTicket.Write(identity), ticket.CookiePath));
                cookie.HttpOnly = true;
                http.Response.Cookies.Set(cookie);
            }
        }

        public void SignOut(params string[] authenticationTypes)
        {
            if (authenticationTypes.Length > 0 && !authenticationTypes.Intersect(CookieTypes()).Any())
                return;
            var cookie = new HttpCookie(FormsAuthentication.FormsCookieName, "")
            {
                Expires = DateTime.Now.AddYears(-1),
                Path = FormsAuthentication.FormsCookiePath,
                HttpOnly = true
            };
            if (!string.IsNullOrEmpty(FormsAuthentication.CookieDomain))
                cookie.Domain = FormsAuthentication.CookieDomain;
            http.Response.Cookies.Set(cookie);
        }

        private IEnumerable<string> CookieTypes()
        {
            return CookieAuthenticationExtensions.Registered(app).Select(o => o.AuthenticationType);
        }
    }
}

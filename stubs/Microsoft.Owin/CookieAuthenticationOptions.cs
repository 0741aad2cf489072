// Stand-in for Microsoft.Owin.Security.Cookies.CookieAuthenticationOptions (package Microsoft.Owin.Security.Cookies).
// AuthenticationType is the identity type this cookie signs in. Requests without a signed-in user are sent to the
// login page by forms authentication, so LoginPath must name the same page as Web.config's <forms loginUrl>.
namespace Microsoft.Owin.Security.Cookies
{
    public class CookieAuthenticationOptions
    {
        public CookieAuthenticationOptions()
        {
            AuthenticationType = "Cookies";
        }

        public string AuthenticationType { get; set; }

        public PathString LoginPath { get; set; }
    }
}

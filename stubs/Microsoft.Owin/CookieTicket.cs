// Part of the stand-in for Microsoft.Owin.Security.Cookies: the claims identity written into and read back from the
// UserData of the forms authentication ticket. The text is the escaped authentication type, then one "&type=value" per
// distinct claim; the three claim types every sign-in carries are written as 0, 1, 2, any other type as "." and the
// escaped type. (The whole ticket must stay within a browser cookie.)
using System;
using System.Linq;
using System.Security.Claims;
using System.Text;
using System.Web.Security;

namespace Microsoft.Owin.Security.Cookies
{
    internal static class CookieTicket
    {
        private static readonly string[] Known = { ClaimTypes.NameIdentifier, ClaimTypes.Name, ClaimTypes.Role };

        internal static string Write(ClaimsIdentity identity)
        {
            var text = new StringBuilder(Uri.EscapeDataString(identity.AuthenticationType));
            foreach (var claim in identity.Claims.Select(c => new { c.Type, c.Value }).Distinct())
            {
                int known = Array.IndexOf(Known, claim.Type);
                text.Append('&').Append(known >= 0 ? known.ToString() : "." + Uri.EscapeDataString(claim.Type))
                    .Append('=').Append(Uri.EscapeDataString(claim.Value));
            }
            return text.ToString();
        }

        internal static ClaimsIdentity Read(FormsAuthenticationTicket ticket)
        {
            var parts = ticket.UserData.Split('&');
            var identity = new ClaimsIdentity(Uri.UnescapeDataString(parts[0]));
            foreach (var part in parts.Skip(1))
            {
                int eq = part.IndexOf('=');
                string type = part.Substring(0, eq);
                identity.AddClaim(new Claim(type[0] == '.' ? Uri.UnescapeDataString(type.Substring(1)) : Known[int.Parse(type)],
                    Uri.UnescapeDataString(part.Substring(eq + 1))));
            }
            return identity;
        }
    }
}

// Stand-in for Microsoft.Owin.Security.AuthenticationDescription (package Microsoft.Owin): an external login provider
// offered to a user. The program only names the type (ManageLoginsViewModel) and no external login is set up.
namespace Microsoft.Owin.Security
{
    public class AuthenticationDescription
    {
    }
}

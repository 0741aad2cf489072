<%@ WebHandler Language="C#" Class="SiacLogin" %>
// Stand-in for the sign-in call of the user directory (SIAC REST service) that UserManagementBLL.IsExistSiacUserLogin
// posts a user name and password to (Web.config appSettings "SiacLoginUrl"). No directory is reachable here, so it
// vouches for nobody: every answer is "not authentic", and the program signs users in from its own accounts.
using System.Web;

public class SiacLogin : IHttpHandler
{
    public bool IsReusable
    {
        get { return true; }
    }

    public void ProcessRequest(HttpContext context)
    {
        context.Response.ContentType = "application/json";
        context.Response.Write("{\"authentic\":false,\"mail\":null}");
    }
}

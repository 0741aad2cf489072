// Stand-in for System.Web.HttpContextBaseExtensions / HttpContextExtensions (package Microsoft.Owin.Host.SystemWeb):
// GetOwinContext gives the request's OwinContext, made on first use and kept in HttpContext.Items.
using Microsoft.Owin;
using Microsoft.Owin.Host.SystemWeb;

namespace System.Web
{
    public static class HttpContextExtensions
    {
        public static IOwinContext GetOwinContext(this HttpContextBase context)
        {
            var owin = context.Items[OwinContext.ItemKey] as OwinContext;
            if (owin == null)
                context.Items[OwinContext.ItemKey] = owin = new OwinContext(context, OwinHttpModule.App);
            return owin;
        }

        public static IOwinContext GetOwinContext(this HttpContext context)
        {
            return new HttpContextWrapper(context).GetOwinContext();
        }
    }
}

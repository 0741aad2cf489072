using System.Web;
using System.Web.Optimization;

namespace PELDAREN.Web
{
    public class BundleConfig
    {
        // For more information on bundling, visit http://go.microsoft.com/fwlink/?LinkId=301862
        public static void RegisterBundles(BundleCollection bundles)
        {
            // The {version} token lets the bundle pick up whichever jQuery file version sits in
            // Scripts without editing this path.
            bundles.Add(new ScriptBundle("~/bundles/jquery").Include(
                        "~/Scripts/jquery-{version}.js"));

            // The wildcard pulls in jquery.validate and its companion files such as the
            // unobtrusive adapter, so client validation needs no further registration.
            bundles.Add(new ScriptBundle("~/bundles/jqueryval").Include(
                        "~/Scripts/jquery.validate*"));
            bundles.Add(new ScriptBundle("~/bundles/jquery_ui")
                .Include("~/Scripts/jquery-ui.js"));

            // Use the development version of Modernizr to develop with and learn from. Then, when you're
            // ready for production, use the build tool at http://modernizr.com to pick only the tests you need.
            bundles.Add(new ScriptBundle("~/bundles/modernizr").Include(
                        "~/Scripts/modernizr-*"));
            bundles.Add(new ScriptBundle("~/bundles/font_awesome").Include(
                "~/Fonts/font-awesome-4.6.3/src/fa.js"));

            // respond.js travels with bootstrap.js so both are requested as one script bundle.
            bundles.Add(new ScriptBundle("~/bundles/bootstrap").Include(
                      "~/Scripts/bootstrap.js",
                      "~/Scripts/respond.js"));


            // Site.css is listed last so its rules come after and can override the library
            // stylesheets before it.
            bundles.Add(new StyleBundle("~/Content/css").Include(
                      "~/Content/bootstrap.css",
                      "~/Fonts/font-awesome-4.6.3/css/font-awesome.css",
                      "~/Content/jquery-ui.css",
                      "~/Content/daterangepicker.css",
                      "~/Content/Site.css"));

            // This style bundle lives under the bundles path rather than Content, so any relative
            // URLs inside sb-admin.css resolve against that virtual folder.
            bundles.Add(new StyleBundle("~/bundles/site").Include(
                      "~/Content/sb-admin.css"));
        }
    }
}

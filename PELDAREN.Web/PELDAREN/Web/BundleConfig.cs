/*
 * Registers the named style and script bundles, so a view can refer to each group of files by one
 * virtual path. The groups cover the SmartAdmin and ace themes, Bootstrap, jQuery and the site's
 * own validation scripts. The method only adds bundles to the collection it is given.
 */
using System.Web;
using System.Web.Optimization;

namespace PELDAREN.Web
{
    public class BundleConfig
    {
        // For more information on Bundling, visit http://go.microsoft.com/fwlink/?LinkId=301862
        public static void RegisterBundles(BundleCollection bundles)
        {
            // Bootstrap base styles come first, followed by the theme's plugin, production, skin
            // and right-to-left stylesheets.
            bundles.Add(new StyleBundle("~/bundles/smartAdminCss").Include(
                      "~/Content/smartAdmin/css/bootstrap.css",
                      "~/Content/smartAdmin/css/font-awesome.min.css",
                      "~/Content/smartAdmin/css/smartadmin-production-plugins.min.css",
                      "~/Content/smartAdmin/css/smartadmin-production.min.css",
                      "~/Content/smartAdmin/css/smartadmin-skins.min.css",
                      "~/Content/smartAdmin/css/smartadmin-rtl.min.css"));

            // {version} matches the version number in the jQuery file name, so replacing the file
            // with a newer one needs no change here.
            bundles.Add(new ScriptBundle("~/bundles/jquery").Include(
                        "~/Scripts/jquery-{version}.js"));

            // The trailing wildcard takes every Scripts file whose name starts with
            // jquery.validate.
            bundles.Add(new ScriptBundle("~/bundles/jqueryval").Include(
                        "~/Scripts/jquery.validate*"));

            // The wildcard picks up any modernizr file, whatever its version suffix.
            bundles.Add(new ScriptBundle("~/bundles/modernizr").Include(
                        "~/Scripts/modernizr-*"));

            bundles.Add(new ScriptBundle("~/bundles/bootstrap").Include(
                      "~/Scripts/bootstrap.js",
                      "~/Scripts/respond.js"));

            bundles.Add(new ScriptBundle("~/bundles/SPLValidation").Include(
                      "~/Scripts/Personel/SPLValidation.js"));

            bundles.Add(new ScriptBundle("~/bundles/FormValidation").Include(
                      "~/Scripts/Personel/FormValidation.js"));

            // Use the development version of Modernizr to develop with and learn from. Then, when you're
            // ready for production, use the build tool at http://modernizr.com to pick only the tests you need.

            bundles.Add(new StyleBundle("~/Content/css").Include(
                      "~/Content/bootstrap.css",
                      "~/Content/site.css"));

            bundles.Add(new StyleBundle("~/Content/ace").Include(
                     "~/Content/ace/css/bootstrap.min.css",
                       "~/Content/ace/font-awesome/4.2.0/css/font-awesome.min.css",
                       "~/Content/ace/fonts/fonts.googleapis.com.css",
                       "~/Content/ace/css/ace.min.css"));
        }
    }
}

// Stand-in for System.Web.Optimization.Scripts: Render writes one <script> per existing file of each bundle
// (a path that names no bundle stands for itself).
using System.Linq;
using System.Text;

namespace System.Web.Optimization
{
    public static class Scripts
    {
        public static IHtmlString Render(params string[] paths)
        {
            return RenderTags("<script src=\"{0}\"></script>", paths);
        }

        internal static IHtmlString RenderTags(string tagFormat, string[] paths)
        {
            var html = new StringBuilder();
            foreach (var path in paths)
            {
                var bundle = BundleTable.Bundles.GetBundleFor(path);
                var files = bundle != null ? bundle.ExistingFiles() : Bundle.ExistingFiles(new[] { path });
                foreach (var file in files)
                    html.AppendFormat(tagFormat, HttpUtility.HtmlAttributeEncode(file)).AppendLine();
            }
            return new HtmlString(html.ToString());
        }
    }
}

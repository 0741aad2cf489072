// Stand-in for System.Web.Optimization.Styles: Render writes one <link> per existing file of each bundle
// (a path that names no bundle stands for itself).
namespace System.Web.Optimization
{
    public static class Styles
    {
        public static IHtmlString Render(params string[] paths)
        {
            return Scripts.RenderTags("<link href=\"{0}\" rel=\"stylesheet\"/>", paths);
        }
    }
}

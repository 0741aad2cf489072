// Stand-in for System.Web.Optimization.StyleBundle: a Bundle of style sheets, rendered by Styles.Render.
namespace System.Web.Optimization
{
    public class StyleBundle : Bundle
    {
        public StyleBundle(string virtualPath) : base(virtualPath)
        {
        }
    }
}

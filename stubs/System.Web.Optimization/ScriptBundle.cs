// Stand-in for System.Web.Optimization.ScriptBundle: a Bundle of scripts, rendered by Scripts.Render.
namespace System.Web.Optimization
{
    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath)
        {
        }
    }
}

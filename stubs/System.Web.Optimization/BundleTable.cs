// Stand-in for System.Web.Optimization.BundleTable: the one BundleCollection of the application.
namespace System.Web.Optimization
{
    public static class BundleTable
    {
        private static readonly BundleCollection _bundles = new BundleCollection();

        public static BundleCollection Bundles
        {
            get { return _bundles; }
        }
    }
}

// Stand-in for System.Web.Optimization.BundleCollection: the bundles of the site, found by their path.
using System.Collections.Generic;

namespace System.Web.Optimization
{
    public class BundleCollection
    {
        private readonly Dictionary<string, Bundle> _bundles = new Dictionary<string, Bundle>(StringComparer.OrdinalIgnoreCase);

        public void Add(Bundle bundle)
        {
            _bundles[bundle.Path] = bundle;
        }

        public Bundle GetBundleFor(string virtualPath)
        {
            Bundle bundle;
            return _bundles.TryGetValue(virtualPath, out bundle) ? bundle : null;
        }
    }
}

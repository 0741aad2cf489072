// Stand-in for System.Web.Optimization.Bundle (package Microsoft.AspNet.Web.Optimization, not served here):
// a named list of files. Include takes site paths whose file name may hold "*" (any text) or "{version}"
// (a version number such as 3.7.1); the files are neither joined nor minified.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Hosting;

namespace System.Web.Optimization
{
    public class Bundle
    {
        private readonly List<string> _includes = new List<string>();

        public Bundle(string virtualPath)
        {
            Path = virtualPath;
        }

        public string Path { get; private set; }

        public virtual Bundle Include(params string[] virtualPaths)
        {
            _includes.AddRange(virtualPaths);
            return this;
        }

        // The site paths of the files that exist, in the order they were included (matches of one pattern by name).
        internal static IEnumerable<string> ExistingFiles(IEnumerable<string> patterns)
        {
            foreach (var pattern in patterns)
            {
                int slash = pattern.LastIndexOf('/');
                string folder = pattern.Substring(0, slash + 1), name = pattern.Substring(slash + 1);
                string dir = HostingEnvironment.MapPath(folder);
                if (dir == null || !Directory.Exists(dir))
                    continue;
                var regex = new Regex("^" + Regex.Escape(name).Replace(@"\*", ".*").Replace(@"\{version}", @"\d+(\.\d+)*") + "$",
                    RegexOptions.IgnoreCase);
                foreach (var file in Directory.GetFiles(dir).Select(System.IO.Path.GetFileName)
                    .Where(f => regex.IsMatch(f)).OrderBy(f => f, StringComparer.Ordinal))
                    yield return VirtualPathUtility.ToAbsolute(folder + file);
            }
        }

        internal IEnumerable<string> ExistingFiles()
        {
            return ExistingFiles(_includes);
        }
    }
}

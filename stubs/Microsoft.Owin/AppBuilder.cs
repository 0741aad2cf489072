// Stand-in for Microsoft.Owin.Builder.AppBuilder (package Microsoft.Owin): the IAppBuilder that OwinHttpModule hands
// to the program's startup class once per application.
using System.Collections.Generic;
using Owin;

namespace Microsoft.Owin.Builder
{
    public class AppBuilder : IAppBuilder
    {
        public AppBuilder()
        {
            Properties = new Dictionary<string, object>();
        }

        public IDictionary<string, object> Properties { get; private set; }
    }
}

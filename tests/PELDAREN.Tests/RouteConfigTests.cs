/*
 * Resolves URLs against the routes RouteConfig.RegisterRoutes adds, using minimal fake request and
 * context objects, and checks the controller, action and parameter values that come out.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using PELDAREN.Web;
using Xunit;

namespace PELDAREN.Tests
{
    public class RouteConfigTests
    {
        /// <summary>
        /// Route matching reads only the app-relative path and PathInfo, so these are the only
        /// request members overridden.
        /// </summary>
        class FakeRequest : HttpRequestBase
        {
            readonly string url;
            public FakeRequest(string url) { this.url = url; }
            public override string AppRelativeCurrentExecutionFilePath => url;
            public override string PathInfo => "";
        }

        class FakeContext : HttpContextBase
        {
            readonly HttpRequestBase request;
            public FakeContext(string url) { request = new FakeRequest(url); }
            public override HttpRequestBase Request => request;
            /// <summary>
            /// An MVC route handler sets the session behaviour when it builds its handler, and
            /// HttpContextBase's own members throw NotImplementedException, so this override does
            /// nothing instead.
            /// </summary>
            public override void SetSessionStateBehavior(System.Web.SessionState.SessionStateBehavior behavior) { }
        }

        static RouteData Resolve(string url)
        {
            // A new collection on each call keeps the tests off the shared RouteTable.Routes.
            var routes = new RouteCollection();
            RouteConfig.RegisterRoutes(routes);
            return routes.GetRouteData(new FakeContext(url));
        }

        [Fact]
        public void DashedUrlReachesUndashedControllerAndAction()
        {
            var data = Resolve("~/Mst-Role/Index-Role/5");
            Assert.IsType<DashRouteHandler>(data.RouteHandler);
            IRouteHandler handler = data.RouteHandler;
            // GetHttpHandler is called for its effect on data: the dashed values are rewritten in
            // place, turning Mst-Role into MstRole and Index-Role into IndexRole, as the asserts
            // below show.
            handler.GetHttpHandler(new RequestContext(new FakeContext("~/Mst-Role/Index-Role/5"), data));
            Assert.Equal("MstRole", data.Values["controller"]);
            Assert.Equal("IndexRole", data.Values["action"]);
            Assert.Equal("5", data.Values["id"]);
        }

        [Fact]
        public void DeliveryCodeReportLinkedByIdReachesItsLicence()
        {
            var data = Resolve("~/Reports/GetPDFReport/L-1");
            // The last URL segment is bound to id_trx_license, not to id.
            Assert.Equal(new object[] { "Reports", "GetPDFReport", "L-1" }, new[] { data.Values["controller"], data.Values["action"], data.Values["id_trx_license"] });
        }

        [Fact]
        public void ErrorUrlReachesErrorControllerIndex()
        {
            var data = Resolve("~/Error");
            // Outside the web host MVC finds no controllers for the attribute routes, so the default route answers.
            var matches = data.Values["MS_DirectRouteMatches"] as IEnumerable<RouteData>;
            // When attribute routes match, their values sit in the single entry of
            // MS_DirectRouteMatches; otherwise the matched route's own values are used.
            var values = matches == null ? data.Values : matches.Single().Values;
            Assert.Equal("Error", values["controller"]);
            Assert.Equal("Index", values["action"]);
        }
    }
}

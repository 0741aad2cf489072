/*
 * Builds an HttpContext for running MVC controller actions in tests. FakeRequest holds a posted
 * form and files, FakeServer maps virtual paths into a temporary folder unique to each instance,
 * and Context adds both to AccountSignInTests.FakeContext. Controller<T> creates a controller with
 * that context, a signed-in user and the session keys, and Http casts the controller's context
 * back to Context. Current sets the static HttpContext.Current for code that reads the user there,
 * and returns a disposable that clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace PELDAREN.Tests
{
    /// <summary>
    /// A request to a controller action outside the web host: AccountSignInTests' context (session, response, user)
    /// with the posted form, the uploaded files and a folder of the site for Server.MapPath.
    /// </summary>
    internal static class WebRequestFakes
    {
        /// <summary>
        /// The file's text is stored as UTF-8 bytes, so ContentLength counts bytes: "é" gives 2.
        /// </summary>
        internal class FakeFile : HttpPostedFileBase
        {
            readonly string name;
            readonly byte[] data;
            public FakeFile(string name, string text) { this.name = name; data = Encoding.UTF8.GetBytes(text); }
            public override string FileName => name;
            public override int ContentLength => data.Length;
            /// <summary>
            /// Each read returns a new MemoryStream, so every reader starts at position 0.
            /// </summary>
            public override Stream InputStream => new MemoryStream(data);
        }

        internal class FakeFiles : HttpFileCollectionBase
        {
            readonly Dictionary<string, HttpPostedFileBase> files;
            public FakeFiles(Dictionary<string, HttpPostedFileBase> files) { this.files = files; }
            /// <summary>
            /// An unknown field name returns null instead of throwing.
            /// </summary>
            public override HttpPostedFileBase this[string name] => files.TryGetValue(name, out var file) ? file : null;
            public override int Count => files.Count;
            public override string[] AllKeys => files.Keys.ToArray();
            /// <summary>
            /// Enumerating yields the field names, not the files.
            /// </summary>
            public override IEnumerator GetEnumerator() => files.Keys.GetEnumerator();
        }

        internal class FakeRequest : HttpRequestBase
        {
            public readonly NameValueCollection form = new NameValueCollection();
            public readonly Dictionary<string, HttpPostedFileBase> files = new Dictionary<string, HttpPostedFileBase>();
            public override NameValueCollection Form => form;
            /// <summary>
            /// A new wrapper is built on each access over the same dictionary, so files added later
            /// still show up.
            /// </summary>
            public override HttpFileCollectionBase Files => new FakeFiles(files);
            public override Uri Url => new Uri("http://127.0.0.1:8080/");
        }

        internal class FakeServer : HttpServerUtilityBase
        {
            public readonly string root = Path.Combine(Path.GetTempPath(), "peldaren-site-" + Guid.NewGuid().ToString("N"));
            /// <summary>
            /// Leading ~ and / are trimmed; otherwise Path.Combine would see a rooted second path
            /// and drop root. For example, "~/Uploads/a.pdf" becomes "Uploads/a.pdf" under root.
            /// The folder is only named here, not created.
            /// </summary>
            public override string MapPath(string path) => Path.Combine(root, path.TrimStart('~', '/'));
        }

        internal class Context : AccountSignInTests.FakeContext
        {
            public readonly FakeRequest request = new FakeRequest();
            public readonly FakeServer server = new FakeServer();
            public override HttpRequestBase Request => request;
            public override HttpServerUtilityBase Server => server;
        }

        /// <summary>The controller, as the site's user of that name with the session the sign-in leaves.</summary>
        internal static T Controller<T>(string user, string orgId = null, string appCode = null) where T : Controller, new()
        {
            // The user has the given name and no roles.
            var http = new Context { User = new GenericPrincipal(new GenericIdentity(user), new string[0]) };
            // Both session keys are always written, and are null when not passed.
            http.Session["orgId"] = orgId;
            http.Session["appCode"] = appCode;
            var controller = new T();
            // This ControllerContext makes controller.HttpContext return the Context built above,
            // which Http relies on.
            controller.ControllerContext = new ControllerContext(http, new RouteData(), controller);
            return controller;
        }

        /// <summary>
        /// The cast only succeeds for controllers created by Controller&lt;T&gt;.
        /// </summary>
        internal static Context Http(this Controller controller) => (Context)controller.HttpContext;

        /// <summary>HttpContext.Current for the code that reads the signed-in user from it (ServiceInterface).</summary>
        internal static IDisposable Current(string user)
        {
            // The request has an empty file name and query string. The response writes to
            // TextWriter.Null, so any output is discarded.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1:8080/", ""), new HttpResponse(TextWriter.Null))
            {
                User = new GenericPrincipal(new GenericIdentity(user), new string[0])
            };
            // Callers wrap this in a using block so HttpContext.Current is reset when the block
            // ends.
            return new Reset();
        }

        class Reset : IDisposable
        {
            public void Dispose() { HttpContext.Current = null; }
        }
    }
}

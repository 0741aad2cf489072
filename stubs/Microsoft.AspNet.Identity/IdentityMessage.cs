// Stand-in for Microsoft.AspNet.Identity.IdentityMessage (package Microsoft.AspNet.Identity.Core): a message for an
// IIdentityMessageService.
namespace Microsoft.AspNet.Identity
{
    public class IdentityMessage
    {
        public string Destination { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }
    }
}

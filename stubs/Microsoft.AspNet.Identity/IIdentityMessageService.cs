// Stand-in for Microsoft.AspNet.Identity.IIdentityMessageService (package Microsoft.AspNet.Identity.Core).
using System.Threading.Tasks;

namespace Microsoft.AspNet.Identity
{
    public interface IIdentityMessageService
    {
        Task SendAsync(IdentityMessage message);
    }
}

// Stand-in for Microsoft.AspNet.Identity.IUser<TKey> (package Microsoft.AspNet.Identity.Core): what UserManager reads
// of every user itself; the rest goes through the store.
namespace Microsoft.AspNet.Identity
{
    public interface IUser<out TKey>
    {
        TKey Id { get; }

        string UserName { get; set; }
    }
}

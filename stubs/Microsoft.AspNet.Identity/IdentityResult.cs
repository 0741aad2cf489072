// Stand-in for Microsoft.AspNet.Identity.IdentityResult (package Microsoft.AspNet.Identity.Core): the outcome of a
// UserManager change, with the reasons it was refused.
using System.Collections.Generic;

namespace Microsoft.AspNet.Identity
{
    public class IdentityResult
    {
        private static readonly IdentityResult success = new IdentityResult(true);

        public IdentityResult(params string[] errors)
        {
            // A null errors array stays null here; the library puts in a default error.
            Errors = errors;
        }

        private IdentityResult(bool succeeded)
        {
            Succeeded = succeeded;
            Errors = new string[0];
        }

        public bool Succeeded { get; private set; }

        public IEnumerable<string> Errors { get; private set; }

        public static IdentityResult Success
        {
            get { return success; }
        }

        public static IdentityResult Failed(params string[] errors)
        {
            return new IdentityResult(errors);
        }
    }
}

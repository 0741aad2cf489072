/*
 * Identity user entity keyed by Guid that ties together the custom login, role and claim types and
 * adds profile, approval, revision and audit fields. Each new instance creates its own Guid id.
 * GenerateUserIdentityAsync asks the supplied manager to build a claims identity of the
 * application cookie type for sign-in.
 */
using PELDAREN.Models;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;

namespace PELDAREN.ViewModels
{
    public class MstUser : IdentityUser<Guid, MstUserLogin, MstUserRole, MstUserClaim>
    {
        /// <summary>A new account gets its own id (the store does not make one).</summary>
        public MstUser()
        {
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// The manager must be typed for MstUser with Guid keys, matching this class's generic
        /// arguments.
        /// </summary>
        public async Task<ClaimsIdentity> GenerateUserIdentityAsync(UserManager<MstUser, Guid> manager)
        {
            // Note the authenticationType must match the one defined in CookieAuthenticationOptions.AuthenticationType
            var userIdentity = await manager.CreateIdentityAsync(this, DefaultAuthenticationTypes.ApplicationCookie);
            return userIdentity;
        }

        public string IdUserType { get; set; }

        [StringLength(100)]
        public string FullName { get; set; }

        public bool IsApproved { get; set; }

        public bool IsRevised { get; set; }

        public string ReviseNote { get; set; }

        public bool IsSubscribed { get; set; }

        /// <summary>
        /// Held as raw bytes rather than as text.
        /// </summary>
        public byte[] id_card_number { get; set; }

        public byte[] letter_of_assignment { get; set; }

        public bool is_active { get; set; }

        public string created_by { get; set; }

        /// <summary>
        /// Nullable, unlike the audit dates on the role, claim, login and user-role types.
        /// </summary>
        [DataType(DataType.DateTime)]
        public DateTime? created_date { get; set; }

        public string updated_by { get; set; }

        [DataType(DataType.DateTime)]
        public DateTime? updated_date { get; set; }
    }
}

// Stand-in for Microsoft.AspNet.Identity.EntityFramework.IdentityDbContext<TUser, TRole, TKey, TUserLogin, TUserRole,
// TUserClaim> (package Microsoft.AspNet.Identity.EntityFramework): the EF6 code-first context of users, roles and
// their links. OnModelCreating maps the keys and relations; columns are named after the properties (Id, UserName,
// ..., UserId, RoleId, LoginProvider, ProviderKey, ClaimType, ClaimValue) and a derived context may rename the tables.
using System.Data.Entity;

namespace Microsoft.AspNet.Identity.EntityFramework
{
    public class IdentityDbContext<TUser, TRole, TKey, TUserLogin, TUserRole, TUserClaim> : DbContext
        where TUser : IdentityUser<TKey, TUserLogin, TUserRole, TUserClaim>
        where TRole : IdentityRole<TKey, TUserRole>
        where TUserLogin : IdentityUserLogin<TKey>
        where TUserRole : IdentityUserRole<TKey>
        where TUserClaim : IdentityUserClaim<TKey>
    {
        public IdentityDbContext(string nameOrConnectionString)
            : base(nameOrConnectionString)
        {
        }

        public virtual IDbSet<TUser> Users { get; set; }

        public virtual IDbSet<TRole> Roles { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            var user = modelBuilder.Entity<TUser>().ToTable("AspNetUsers");
            user.HasKey(u => u.Id);
            user.Property(u => u.UserName).IsRequired().HasMaxLength(256);
            user.Property(u => u.Email).HasMaxLength(256);
            user.HasMany(u => u.Roles).WithRequired().HasForeignKey(r => r.UserId);
            user.HasMany(u => u.Claims).WithRequired().HasForeignKey(c => c.UserId);
            user.HasMany(u => u.Logins).WithRequired().HasForeignKey(l => l.UserId);

            var role = modelBuilder.Entity<TRole>().ToTable("AspNetRoles");
            role.HasKey(r => r.Id);
            role.Property(r => r.Name).IsRequired().HasMaxLength(256);
            role.HasMany(r => r.Users).WithRequired().HasForeignKey(r => r.RoleId);

            modelBuilder.Entity<TUserRole>().ToTable("AspNetUserRoles").HasKey(r => new { r.UserId, r.RoleId });
            modelBuilder.Entity<TUserLogin>().ToTable("AspNetUserLogins").HasKey(l => new { l.LoginProvider, l.ProviderKey, l.UserId });
            modelBuilder.Entity<TUserClaim>().ToTable("AspNetUserClaims").HasKey(c => c.Id);
        }
    }
}

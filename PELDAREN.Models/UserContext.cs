/*
 * Entity Framework context for ASP.NET Identity with Guid keys that maps the user, role,
 * user-role, login and claim entities onto the existing t_mst_ tables instead of the default
 * Identity table names.
 */
using System;
using Microsoft.AspNet.Identity.EntityFramework;
using System.Data.Entity;

using PELDAREN.ViewModels;


namespace PELDAREN.Models
{
    public class UserContext : IdentityDbContext<MstUser, MstRole, Guid, MstUserLogin, MstUserRole, MstUserClaim>
    {
        /// <summary>
        /// The tables come from PELDAREN.Models/sql/schema.sql, so EF must not create or check the database.
        /// </summary>
        static UserContext()
        {
            Database.SetInitializer<UserContext>(null);
        }

        /// <summary>
        /// Passes "UserContext" to the base DbContext, which resolves it as a connection string
        /// name or as a connection string.
        /// </summary>
        public UserContext()
            : base("UserContext")
        {
        }
        public static UserContext Create()
        {
            return new UserContext();
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The base call must run first because it builds the Identity mappings, and the
            // ToTable calls below then override their table names.
            base.OnModelCreating(modelBuilder);
            modelBuilder.Entity<MstUser>().ToTable("t_mst_user_login");
            modelBuilder.Entity<MstRole>().ToTable("t_mst_role");
            modelBuilder.Entity<MstUserRole>().ToTable("t_mst_maping_user_role");
            modelBuilder.Entity<MstUserLogin>().ToTable("t_mst_maping_user_login");
            modelBuilder.Entity<MstUserClaim>().ToTable("t_mst_maping_user_claim");
        }
    }
}

/*
 * Reads roles from t_mst_role. Each method opens and disposes its own context and projects rows
 * through the shared ToViewModel expression.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    public class MstRoleDAL
    {
        /// <summary>
        /// Kept as an expression tree rather than a compiled delegate, so Select can translate it
        /// into the SQL query and only these columns are read.
        /// </summary>
        internal static readonly Expression<Func<t_mst_role, MstRoleViewModel>> ToViewModel = a => new MstRoleViewModel
        {
            Id = a.Id,
            role_name = a.role_name,
            Name = a.Name,
            description = a.description,
            is_active = a.is_active,
            created_by = a.created_by,
            created_date = a.created_date,
            updated_by = a.updated_by,
            updated_date = a.updated_date
        };

        /// <summary>The active roles, by name.</summary>
        public static List<MstRoleViewModel> GetAllData()
        {
            using (var db = new DbEntities())
                return db.t_mst_role.Where(a => a.is_active).OrderBy(a => a.Name).Select(ToViewModel).ToList();
        }

        /// <summary>The role, or null when the id is no role's (or no Guid).</summary>
        public static MstRoleViewModel GetDataById(string id)
        {
            Guid id_role;
            // A string that is not a Guid returns null before any context is opened, just as a
            // valid Guid with no role does.
            if (!Guid.TryParse(id, out id_role))
                return null;
            using (var db = new DbEntities())
                return db.t_mst_role.Where(a => a.Id == id_role).Select(ToViewModel).FirstOrDefault();
        }

        /// <summary>
        /// Like GetDataById, but takes the Guid directly and reads asynchronously; null when no
        /// role has this id.
        /// </summary>
        public static async Task<MstRoleViewModel> GetDataByIdAsync(Guid id)
        {
            using (var db = new DbEntities())
                return await db.t_mst_role.Where(a => a.Id == id).Select(ToViewModel).FirstOrDefaultAsync();
        }
    }
}

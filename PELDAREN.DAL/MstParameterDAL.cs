/*
 * Reads application parameters from t_mst_parameter and turns each row into a
 * MstParameterViewModel using the shared projection vo. Each method opens its own DbEntities
 * context and runs its query with ToList or FirstOrDefault before the context is disposed.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Reads the application parameters (t_mst_parameter) that the settings pages list and the
    /// forms read by name, such as MAX_FILE_UPLOAD_SIZE and PAYMENT_REQUEST.
    /// </summary>
    public class MstParameterDAL
    {
        /// <summary>
        /// This is an Expression rather than a plain delegate, so Select builds it into the SQL and
        /// only the mapped columns are read.
        /// </summary>
        static Expression<Func<t_mst_parameter, MstParameterViewModel>> vo = a => new MstParameterViewModel
        {
            id_parameter = a.id_parameter,
            param_value = a.param_value,
            param_description = a.param_description,
            is_active = a.is_active,
            created_by = a.created_by,
            created_date = a.created_date,
            updated_by = a.updated_by,
            updated_date = a.updated_date
        };

        public static List<MstParameterViewModel> GetAllData()
        {
            using (var db = new DbEntities())
            {
                // Sorted by id; an empty table gives an empty list.
                return db.t_mst_parameter.OrderBy(a => a.id_parameter).Select(vo).ToList();
            }
        }

        public static List<MstParameterViewModel> GetAllDataById(string id_parameter)
        {
            using (var db = new DbEntities())
            {
                // Zero or more rows, with no ordering applied.
                return db.t_mst_parameter.Where(a => a.id_parameter == id_parameter).Select(vo).ToList();
            }
        }

        /// <summary>
        /// Null when no parameter has this id.
        /// </summary>
        public static MstParameterViewModel GetDataById(string id_parameter)
        {
            using (var db = new DbEntities())
            {
                return db.t_mst_parameter.Where(a => a.id_parameter == id_parameter).Select(vo).FirstOrDefault();
            }
        }
    }
}

/*
 * Loads lists of active lookup entries as id/value pairs of MstLookupViewModel. Most methods open
 * their own DbEntities context, filter one table on an active flag and often a group name, project
 * each row to an id and display value, and materialize the result before the context closes. No
 * state is shared between calls, so they can be called in any order. The last two methods pass a
 * group name to GetLookupListByGroup and return what it yields.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Transactions;

using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;

namespace PELDAREN.DAL
{
    public partial class MstLookupDAL
    {
        #region ACMF Lookup
        /// <summary>
        /// Manufacturer codes become the ids and names the values; here is_active is compared with
        /// the number 1, unlike the boolean flag used on t_mst_lookup below.
        /// </summary>
        public static List<MstLookupViewModel> GetAircraftManufacturer()
        {
            // This empty list is replaced by the query result; when no rows match, ToList still
            // yields an empty list rather than null.
            List<MstLookupViewModel> listReturn = new List<MstLookupViewModel>();

            // The using block disposes the context on exit, so ToList must run inside it;
            // returning the unexecuted query would fail once the context is gone.
            using (DbEntities obj_db = new DbEntities())
            {
                listReturn = obj_db.t_mst_manufacturer
                    .Where(a => a.is_active == 1)
                    .Select(a => new MstLookupViewModel { id_lookup = a.manufacturer_code, lookup_value = a.manufacturer_name })
                    .ToList<MstLookupViewModel>();
            }

            return listReturn;
        }
        #endregion

        #region DOCT Lookup
        public static List<MstLookupViewModel> GetDocumentTypeList()
        {
            List<MstLookupViewModel> listReturn = new List<MstLookupViewModel>();

            using (DbEntities obj_db = new DbEntities())
            {
                // Only rows whose lookup_group equals this text exactly as written in the query,
                // and that are active, are returned; a group name stored differently gives an
                // empty list.
                listReturn = obj_db.t_mst_lookup
                    .Where(a => a.lookup_group == "user document" && a.is_active == true)
                    .Select(a => new MstLookupViewModel { id_lookup = a.id_lookup, lookup_value = a.lookup_value })
                    .ToList<MstLookupViewModel>();
            }

            return listReturn;
        }
        #endregion

        #region LCST Lookup
        public static List<MstLookupViewModel> GetLicenseStatusList()
        {
            List<MstLookupViewModel> listReturn = new List<MstLookupViewModel>();

            using (DbEntities obj_db = new DbEntities())
            {
                // License statuses come from the "workflow status" group, so this list holds
                // whatever entries that group has.
                listReturn = obj_db.t_mst_lookup
                    .Where(a => a.lookup_group == "workflow status" && a.is_active == true)
                    .Select(a => new MstLookupViewModel { id_lookup = a.id_lookup, lookup_value = a.lookup_value })
                    .ToList<MstLookupViewModel>();
            }

            return listReturn;
        }
        #endregion

        #region ASMT Lookup
        public static List<MstLookupViewModel> GetAirSimTypeList()
        {
            List<MstLookupViewModel> listReturn = new List<MstLookupViewModel>();

            using (DbEntities obj_db = new DbEntities())
            {
                // The group key contains both an underscore and a space and must be matched as
                // written.
                listReturn = obj_db.t_mst_lookup
                    .Where(a => a.lookup_group == "air_sim type" && a.is_active == true)
                    .Select(a => new MstLookupViewModel { id_lookup = a.id_lookup, lookup_value = a.lookup_value })
                    .ToList<MstLookupViewModel>();
            }

            return listReturn;
        }
        #endregion

        #region lavel Lookup
        public static List<MstLookupViewModel> GetLevel()
        {
            List<MstLookupViewModel> listReturn = new List<MstLookupViewModel>();

            using (DbEntities obj_db = new DbEntities())
            {
                // The group key "lavel" is matched exactly as written here.
                listReturn = obj_db.t_mst_lookup
                    .Where(a => a.lookup_group == "lavel" && a.is_active == true)
                    .Select(a => new MstLookupViewModel { id_lookup = a.id_lookup, lookup_value = a.lookup_value })
                    .ToList<MstLookupViewModel>();
            }

            return listReturn;
        }
        #endregion
        #region Position Lookup
        public static List<MstLookupViewModel> GetPositionList()
        {
            List<MstLookupViewModel> listReturn = new List<MstLookupViewModel>();

            using (DbEntities obj_db = new DbEntities())
            {
                // Positions follow the same filter and projection as the other t_mst_lookup lists,
                // keyed by the "position" group.
                listReturn = obj_db.t_mst_lookup
                    .Where(a => a.lookup_group == "position" && a.is_active == true)
                    .Select(a => new MstLookupViewModel { id_lookup = a.id_lookup, lookup_value = a.lookup_value })
                    .ToList<MstLookupViewModel>();
            }

            return listReturn;
        }
        #endregion

        #region ACR Lookup
        /// <summary>
        /// Aircraft class ratings (ids ACRxx; t_mst_aircraft_type.group_category refers to them).
        /// </summary>
        public static List<MstLookupViewModel> GetAircraftClassRattingList()
        {
            // The group name is passed on unchanged; filtering and projection happen in
            // GetLookupListByGroup.
            return GetLookupListByGroup("aircraft class rating");
        }
        #endregion

        #region VAL Lookup
        public static List<MstLookupViewModel> GetTypeValidation()
        {
            // Same delegation, using the "validation type" group.
            return GetLookupListByGroup("validation type");
        }
        #endregion
    }
}

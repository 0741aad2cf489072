/*
 * Serves dropdown lists from the master lookup and aircraft-type tables. Each method opens its own
 * short-lived DbEntities context, runs one filtered projection and returns the rows as a new list.
 * The lookup methods differ only in the lookup_group text they match. The aircraft-type methods
 * test a numeric is_active flag against 1 rather than a boolean. No state is shared between calls,
 * so they can run in any order.
 */
using System.Collections.Generic;
using System.Linq;
using PELDAREN.Models;
using PELDAREN.ViewModels;

namespace PELDAREN.DAL
{
    public partial class MstLookupDAL
    {
        /// <summary>
        /// Returns active "facility operation" rows as id/value pairs. Without an OrderBy the row
        /// order is whatever the database yields, and an empty list comes back when nothing
        /// matches.
        /// </summary>
        public static List<MstLookupViewModel> GetFacilityOperation()
        {
            List<MstLookupViewModel> data = new List<MstLookupViewModel>();

            using (DbEntities db = new DbEntities()) 
            { 
                var a = from q in db.t_mst_lookup
                        where q.lookup_group == "facility operation" && q.is_active == true
                        select new MstLookupViewModel
                        {
                            id_lookup = q.id_lookup,
                            lookup_value = q.lookup_value

                        };
                // ToList runs the query inside the using block, so the rows are loaded before the
                // context is disposed; returning the deferred query instead would fail when it was
                // enumerated later.
                data = a.ToList();
            }
            return data;
        }

        /// <summary>
        /// Same shape as GetFacilityOperation but matches the "maintenance facility" group, which
        /// must equal the stored text as the database compares it.
        /// </summary>
        public static List<MstLookupViewModel> GetMaintenanceFacility()
        {
            List<MstLookupViewModel> data = new List<MstLookupViewModel>();

            using (DbEntities db = new DbEntities())
            {
                var a = from q in db.t_mst_lookup
                        where q.lookup_group == "maintenance facility" && q.is_active == true
                        select new MstLookupViewModel
                        {
                            id_lookup = q.id_lookup,
                            lookup_value = q.lookup_value

                        };
                data = a.ToList();
            }
            return data;
        }

        /// <summary>
        /// Same pattern again, for the "letter intent" group.
        /// </summary>
        public static List<MstLookupViewModel> GetLetterIntent()
        {
            List<MstLookupViewModel> data = new List<MstLookupViewModel>();

            using (DbEntities db = new DbEntities())
            {
                var a = from q in db.t_mst_lookup
                        where q.lookup_group == "letter intent" && q.is_active == true
                        select new MstLookupViewModel
                        {
                            id_lookup = q.id_lookup,
                            lookup_value = q.lookup_value

                        };
                data = a.ToList();
            }
            return data;
        }

        /// <summary>
        /// The inner join keeps only types whose manufacturer row exists, and no is_active filter
        /// is applied, so inactive types are included.
        /// </summary>
        public static List<MstAircraftTypeViewModel> GetAircraftTypeByManufacture(string id_manufacture)
        {
            List<MstAircraftTypeViewModel> data = new List<MstAircraftTypeViewModel>();

            using (DbEntities db = new DbEntities())
            {
                var q = from at in db.t_mst_aircraft_type
                        join man in db.t_mst_manufacturer on at.id_manufacturer equals man.id_manufacturer
                        where at.id_manufacturer == id_manufacture
                        select new MstAircraftTypeViewModel
                        {
                            id_mst_aircraft_type = at.id_mst_aircraft_type,
                            aircraft_type = at.aircraft_type
                        };
                data = q.ToList();
            }
            return data;
        }

        public static List<MstLookupViewModel> GetAircraftTypeList()
        {
            List<MstLookupViewModel> data = new List<MstLookupViewModel>();

            using (DbEntities db = new DbEntities()) 
            {
                // Keys each entry by icao_code rather than id_mst_aircraft_type, so values posted
                // back from this list are ICAO codes, unlike those from GetAircraftRattingList.
                var q = db.t_mst_aircraft_type.Where(a => a.is_active == 1).Select(
                    a => new MstLookupViewModel
                    {
                        id_lookup = a.icao_code,
                        lookup_value = a.aircraft_type
                    }
               );

                data = q.ToList();               
            }

            return data;
        }

        /// <summary>
        /// Active aircraft types for the type-rating dropdowns, keyed by id_mst_aircraft_type like
        /// the other rating lists, in name order.
        /// </summary>
        public static List<MstLookupViewModel> GetAircraftRattingList()
        {
            // ToList materializes the rows before return leaves the using block, so the context is
            // disposed only after loading.
            using (DbEntities db = new DbEntities())
            {
                return db.t_mst_aircraft_type.Where(a => a.is_active == 1).OrderBy(a => a.aircraft_type)
                    .Select(a => new MstLookupViewModel { id_lookup = a.id_mst_aircraft_type, lookup_value = a.aircraft_type })
                    .ToList();
            }
        }
    }
}

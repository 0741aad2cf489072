/*
 * Reads a license's aircraft type rating and lists of active aircraft types from the database,
 * mapping each row into view models. Each method opens its own DbEntities context in a using block
 * and fully loads its result before the context is disposed, so no state is shared between calls.
 * The three list methods keep only rows with is_active == 1, sort by aircraft_type and upper-case
 * both returned fields. They differ only in their extra filter: none, a group category, or an
 * applicant's license ratings.
 */
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELDAREN.DAL
{
    public class MstLicAircraftTypeRattingDAL
    {
        public static MstLicAircraftTypeRattingViewModel GetDataByLicenseId(string id_mst_license)
        {
            MstLicAircraftTypeRattingViewModel res = new MstLicAircraftTypeRattingViewModel();

            using (var db = new DbEntities())
            {
                // FirstOrDefault yields null when the license has no rating rows, and that null
                // replaces the empty view model created above. With no OrderBy, the database
                // decides which row comes first when several match.
                res = db.t_mst_lic_aircraft_type_rating.Where(a => a.id_mst_license == id_mst_license).Select(a => new MstLicAircraftTypeRattingViewModel()
                {
                    id_mst_type_rating = a.id_mst_type_rating,
                    id_mst_license = a.id_mst_license,
                    type_rating_name = a.type_rating_name,
                    issued_date = a.issued_date,

                    is_active = a.is_active,
                    created_by = a.created_by,
                    created_date = a.created_date,
                    updated_by = a.updated_by,
                    updated_date = a.updated_date
                }).FirstOrDefault();
            }

            return res;
        }

        public static List<MstAircraftTypeViewModel> GetMasterAircraftRatingList()
        {
            List<MstAircraftTypeViewModel> response = new List<MstAircraftTypeViewModel>();

            using (var db = new DbEntities())
            {
                // Sorting uses the stored aircraft_type before upper-casing, so the order follows
                // the database collation of the original values.
                var query = db.t_mst_aircraft_type.Where(a => a.is_active == 1).OrderBy(a => a.aircraft_type);

                response = query.Select(a => new MstAircraftTypeViewModel()
                {
                    id_mst_aircraft_type = a.id_mst_aircraft_type.ToUpper(),
                    aircraft_type = a.aircraft_type.ToUpper()
                }).ToList();
            }

            return response;
        }

        public static List<MstAircraftTypeViewModel> GetMasterAircraftRatingListByCategory(string group_category)
        {
            List<MstAircraftTypeViewModel> response = new List<MstAircraftTypeViewModel>();

            using (var db = new DbEntities())
            {
                // An exact equality on group_category; a null argument or an unknown category
                // gives an empty list rather than an error.
                var query = db.t_mst_aircraft_type.Where(a => a.is_active == 1 && a.group_category == group_category).OrderBy(a => a.aircraft_type);

                response = query.Select(a => new MstAircraftTypeViewModel()
                {
                    id_mst_aircraft_type = a.id_mst_aircraft_type.ToUpper(),
                    aircraft_type = a.aircraft_type.ToUpper()
                }).ToList();
            }

            return response;
        }

        public static List<MstAircraftTypeViewModel> GetMasterAircraftRatingList(string id_applicant)
        {
            List<MstAircraftTypeViewModel> response = new List<MstAircraftTypeViewModel>();

            using (var db = new DbEntities())
            {
                // The subquery joins the applicant's licenses to their rating rows on
                // id_mst_license and takes each id_type_rating. Any active type whose
                // id_manufacturer appears in that set is left out. An applicant with no licenses
                // therefore gets the full active list.
                var query = db.t_mst_aircraft_type.Where(a => a.is_active == 1 && !db.t_mst_license.Join(db.t_mst_lic_aircraft_type_rating, b => b.id_mst_license, c => c.id_mst_license, (b, c) => new { b, c }).Where(b => b.b.id_applicant == id_applicant).Select(c => c.c.id_type_rating).Contains(a.id_manufacturer)).OrderBy(a => a.aircraft_type);

                response = query.Select(a => new MstAircraftTypeViewModel()
                {
                    id_mst_aircraft_type = a.id_mst_aircraft_type.ToUpper(),
                    aircraft_type = a.aircraft_type.ToUpper()
                }).ToList();
            }

            return response;
        }
    }
}

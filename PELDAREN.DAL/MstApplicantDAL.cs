/*
 * Reads applicant records from the database and maps them into view models for paged lists,
 * searches, photo lookups, the detail view and the edit form. Each static method opens its own
 * DbEntities context, runs its queries or stored procedures, and disposes the context before
 * returning, so no state is shared between calls. Paged lists sort by full name and then apply
 * Skip/Take. Their totals come either from a separate count query or from the total_row column of
 * a stored procedure. Date display text is filled in memory through DateHelper.Display once the
 * rows are loaded.
 */
using PELDAREN.Helpers;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace PELDAREN.DAL
{
    /// <summary>
    /// Stateless data-access class; every member is static and creates and disposes its own
    /// context.
    /// </summary>
    public class MstApplicantDAL
    {
        /// <summary>
        /// Returns one page of the organisation's active applicants, with each row's count of
        /// technical licence records that are not yet delivered; pageIndex counts from 1.
        /// </summary>
        public static List<MstApplicantListViewModel> GetAllData(string id_org, out int pageCount, int pageSize, int pageIndex)
        {
            var db = new DbEntities();

            var data = new List<MstApplicantListViewModel>();
            try
            {
                // This counts every active applicant row in the organisation. It is the number of rows,
                // not the number of pages.
                pageCount = db.t_mst_applicant.Where(x => x.id_org == id_org && (x.is_active == null || x.is_active == true)).Select(x => x.id_applicant).ToList().Count;
                // The active filter runs after the projection, on the mapped is_active, so a null
                // column counts as active, the same rule the count uses. For example, pageIndex 3
                // with pageSize 20 skips 40 rows and returns rows 41 to 60 in name order.
                data = db.t_mst_applicant.Where(x => x.id_org == id_org).Select(model => new MstApplicantListViewModel
                {
                    id_applicant = model.id_applicant,
                    applicant_nik = model.applicant_nik,
                    fullname = model.fullname,
                    date_of_birth = model.birth_date.ToString(),
                    date_of_birth_datetime = model.birth_date,
                    place_of_birth = model.place_of_birth,
                    email = model.email_address,
                    phone_number = model.phone_number,
                    id_job = model.id_job,
                    is_active = model.is_active == null ? (bool?)true : model.is_active
                }).Where(x => x.is_active == true).OrderBy(x => x.fullname).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();

                // This loop stays inside the try because it issues one more query per row through
                // the still-open context; moving it after Dispose would break those queries.
                foreach (var item in data)
                {
                    item.date_of_birth_text = DateHelper.Display(item.date_of_birth_datetime);
                    // Counts this applicant's technical licence records whose workflow status is
                    // anything other than DELIVERED, so a page of 20 rows sends 20 extra count
                    // queries.
                    item.total_unfinish_technical_data = db.t_trx_license_technical.Count(x => x.id_applicant == item.id_applicant && x.id_wf_status != WorkflowStatus.DELIVERED);
                }
            }
            finally
            {
                // The finally block disposes the context even when a query throws; the exception
                // still propagates to the caller.
                db.Dispose();
            }

            return data;
        }


        /// <summary>
        /// Loads only the photo column of one applicant; returns null when no row has that id.
        /// </summary>
        public static MstApplicantListViewModel GetPhotoById(string id_applicant)
        {
            var data = new MstApplicantListViewModel();
            var db = new DbEntities();
            try
            {
                data = db.t_mst_applicant.Where(x => x.id_applicant == id_applicant).Select(model => new MstApplicantListViewModel
                {
                    photo_file = model.photo_file                  
                }).FirstOrDefault();

            }
            finally
            {
                db.Dispose();
            }
            return data;
        }

        /// <summary>
        /// Runs the same query as GetPhotoById on the calling thread and hands back a task that is
        /// already completed with the result.
        /// </summary>
        public static Task<MstApplicantListViewModel> GetPhotoByIdAsync(string id_applicant)
        {
            var tcs = new TaskCompletionSource<MstApplicantListViewModel>();

            var data = new MstApplicantListViewModel();
            var db = new DbEntities();
            try
            {
                data = db.t_mst_applicant.Where(x => x.id_applicant == id_applicant).Select(model => new MstApplicantListViewModel
                {
                    photo_file = model.photo_file
                }).FirstOrDefault();

            }
            finally
            {
                db.Dispose();
            }
            // The result is set only after the context is disposed, so any awaiting caller resumes
            // with fully loaded data.
            tcs.SetResult(data);
            return tcs.Task;
        }


        /// <summary>
        /// Search overload that also filters by job id and a name substring. Unlike the other
        /// overload, it does not fill id_job or the unfinished technical count.
        /// </summary>
        public static List<MstApplicantListViewModel> GetAllData(string id_org, string id_job, string searchValue, out int pageCount, int pageSize, int pageIndex)
        {
            var db = new DbEntities();

            var data = new List<MstApplicantListViewModel>();
            try
            {
                // As in the other overload, this is the number of matching active rows, not a page
                // count.
                pageCount = db.t_mst_applicant.Where(x => x.id_org == id_org && x.id_job.Contains(id_job) && x.fullname.Contains(searchValue) && (x.is_active == null || x.is_active == true)).Select(x => x.id_applicant).ToList().Count;
                data = db.t_mst_applicant.Where(x => x.id_org == id_org && x.id_job.Contains(id_job) && x.fullname.Contains(searchValue)).Select(model => new MstApplicantListViewModel
                {
                    id_applicant = model.id_applicant,
                    applicant_nik = model.applicant_nik,
                    fullname = model.fullname,
                    date_of_birth = model.birth_date.ToString(),
                    date_of_birth_datetime = model.birth_date,
                    place_of_birth = model.place_of_birth,
                    email = model.email_address,
                    phone_number = model.phone_number,
                    is_active = model.is_active == null ? (bool?)true : model.is_active
                }).Where(x => x.is_active == true).OrderBy(x => x.fullname).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            }
            finally
            {
                db.Dispose();
            }

            // This loop runs after the context is disposed because it only formats dates already
            // held in memory.
            foreach (var item in data)
            {
                item.date_of_birth_text = DateHelper.Display(item.date_of_birth_datetime);
            }

            return data;
        }

        /// <summary>
        /// The stored procedure does all the filtering. Note that it takes id_org before srcValue,
        /// which is not the order of this method's parameters.
        /// </summary>
        public static List<MstApplicantViewModel> GetApplicantByIdJobWithStoredProcedure(string id_sop_type, string id_job, string srcValue, string id_org)
        {
            List<MstApplicantViewModel> data = new List<MstApplicantViewModel>();

            using (var db = new DbEntities())
            {
                // A missing job or nationality name is shown as "-".
                data = db.sp_select_new_applicant_list(id_sop_type, id_job, id_org, srcValue).Select(a => new MstApplicantViewModel
                {
                    id_applicant = a.id_applicant,
                    registration_no = a.reg_no,
                    nik = a.nik,
                    identity_type = a.identity_type,
                    full_name = a.full_name,
                    job_name = a.job ?? "-",
                    nationality_name = a.nationality ?? "-",
                    payment_status = a.payment_status,
                    invoice_no = a.invoice_number,
                    expire_date = a.expired_dt

                }).ToList();
            }

            return data;
        }

        /// <summary>
        /// Page of applicants returned by the home-list stored procedure. Paging is done inside the
        /// procedure from page and pagesize, and totalRow is taken from the rows it returns.
        /// </summary>
        public static List<MstApplicantViewModel> GetApplicantWhoCantCreateCurrentSop(out int totalRow, string id_sop_type, string id_job, string id_org, int page, int pagesize, string srcValue)
        {
            List<MstApplicantViewModel> data = new List<MstApplicantViewModel>();

            using (var db = new DbEntities())
            {
                // Every row carries a total_row value, which is cast to int and kept on each view
                // model.
                data = db.sp_select_home_applicant_list_3(id_org, id_sop_type, id_job, srcValue, page, pagesize).
                    Select(a => new MstApplicantViewModel
                    {
                        id_applicant = a.id_applicant,
                        registration_no = a.reg_no,
                        nik = a.emp_no,
                        identity_type = a.val_identity_type,
                        full_name = a.fullname,
                        license_name = a.license_name,
                        job_name = a.job_name ?? "-",
                        nationality_name = a.country_name ?? "-",
                        payment_status = a.payment_status,
                        invoice_no = a.invoice_number,
                        expire_date = a.expired_dt,

                        total_row = (int)a.total_row
                    }).ToList();

                // The total is read from the first row; an empty page gives 0, so there is no
                // separate count query.
                if (data.Count > 0)
                    totalRow = data[0].total_row;
                else
                    totalRow = 0;

            }

            return data;
        }

        /// <summary>
        /// Lookup rows the licence stored procedure returns for the given type, mapped to lookup
        /// view models.
        /// </summary>
        public static List<MstLookupViewModel> GetApplicantLicense(int type)
        {
            List<MstLookupViewModel> data = new List<MstLookupViewModel>();

            using (var db = new DbEntities())
            {
                data = db.sp_select_applicant_license(type).Select(a => new MstLookupViewModel
                {
                    id_lookup = a.id_lookup,
                    lookup_abbr = a.lookup_abbr,
                    lookup_group = a.lookup_group,
                    lookup_value = a.lookup_value,

                }).ToList();

                return data;
            }
        }

        /// <summary>
        /// The applicant with the names of its lookups, job, organisation and address parts; null
        /// when the id is unknown.
        /// </summary>
        public static MstApplicantViewModel GetApplicantById(string id_applicant)
        {
            using (var db = new DbEntities())
            {
                // The raw height, weight and photo bytes travel beside the view model in an
                // anonymous type so their text conversions can run in memory, where
                // Convert.ToBase64String is available. Lookup, job, location and organisation
                // names are read through navigation properties in the same query.
                var row = db.t_mst_applicant.Where(a => a.id_applicant == id_applicant).Select(a => new
                {
                    a.height,
                    a.weight,
                    a.photo_file,
                    data = new MstApplicantViewModel
                    {
                        id_applicant = a.id_applicant,
                        identity_type = a.t_mst_lookup1.lookup_value,
                        nik = a.emp_no,
                        id_card = a.identity_number,
                        full_name = a.fullname,
                        job_id = a.id_job,
                        job_name = a.t_mst_job.job_name,
                        place_of_birth = a.place_of_birth,
                        date_of_birth = a.birth_date,
                        gender = a.t_mst_lookup2.lookup_value,
                        address = a.address,
                        address_rt = a.address_rt,
                        address_rw = a.address_rw,
                        state_name = a.t_mst_loc_state.state_name,
                        district_name = a.t_mst_loc_district.district_name,
                        subdist_name = a.t_mst_loc_subdistrict.subdist_name,
                        village_name = a.t_mst_loc_village.village_name,
                        nationality_name = a.t_mst_loc_country.country_name,
                        company_name = a.t_mst_organization.org_name,
                        hair_color = a.t_mst_lookup3.lookup_value,
                        eye_color = a.t_mst_lookup4.lookup_value,
                        radio_telephone_number = a.radio_telephone_number
                    }
                }).FirstOrDefault();

                // FirstOrDefault gives null for an unknown id, and the caller receives that null
                // unchanged.
                if (row == null)
                    return null;

                // Numbers, the date text and the photo are turned into text after the query.
                row.data.height = row.height.ToString();
                row.data.weight = row.weight.ToString();
                row.data.date_of_birth_text = DateHelper.Display(row.data.date_of_birth);
                // A missing photo stays null instead of becoming an empty Base64 string.
                row.data.photo_file = row.photo_file == null ? null : Convert.ToBase64String(row.photo_file);
                return row.data;
            }
        }

        /// <summary>
        /// The applicant of a technical licence record.
        /// </summary>
        public static MstApplicantViewModel GetApplicantByIdLicenseTechnical(string id_trx_license)
        {
            // Two steps: the applicant id is read here, and after this context is closed
            // GetApplicantById opens its own context to load the detail.
            string id_applicant;
            using (var db = new DbEntities())
            {
                // When no technical licence record has this id, id_applicant is null and that null
                // is passed on to GetApplicantById as it is.
                id_applicant = db.t_trx_license_technical.Where(a => a.id_trx_license == id_trx_license).Select(a => a.id_applicant).FirstOrDefault();
            }
            return GetApplicantById(id_applicant);
        }

        /// <summary>
        /// The applicant's own columns for the edit form; null when the id is unknown.
        /// </summary>
        public static MstApplicantFormViewModel GetDataById(string id_applicant)
        {
            using (var db = new DbEntities())
            {
                // Copies the applicant's stored columns, raw ids and photo bytes into the form
                // model without any lookup names; FirstOrDefault gives null for an unknown id.
                return db.t_mst_applicant.Where(a => a.id_applicant == id_applicant).Select(a => new MstApplicantFormViewModel
                {
                    id_applicant = a.id_applicant,
                    id_org_type = a.id_org_type,
                    id_org = a.id_org,
                    applicant_nik = a.applicant_nik,
                    emp_no = a.emp_no,
                    id_job = a.id_job,
                    fullname = a.fullname,
                    id_gender = a.id_gender,
                    place_of_birth = a.place_of_birth,
                    birth_date = a.birth_date,
                    id_identity_type = a.id_identity_type,
                    identity_number = a.identity_number,
                    id_nationality = a.id_nationality,
                    id_state = a.id_state,
                    id_district = a.id_district,
                    id_subdist = a.id_subdist,
                    id_village = a.id_village,
                    id_hair_color = a.id_hair_color,
                    id_eyes_color = a.id_eyes_color,
                    height = a.height,
                    weight = a.weight,
                    address = a.address,
                    address_rt = a.address_rt,
                    address_rw = a.address_rw,
                    phone_number = a.phone_number,
                    email_address = a.email_address,
                    radio_phone_number = a.radio_telephone_number,
                    npwp_number = a.npwp_number,
                    pos_code = a.pos_code,
                    photo_file = a.photo_file,
                    is_active = a.is_active,
                    created_by = a.created_by,
                    created_date = a.created_date,
                    updated_by = a.updated_by,
                    updated_date = a.updated_date
                }).FirstOrDefault();
            }
        }

        /// <summary>
        /// The organisation's active applicants (a null is_active counts as active) whose name
        /// contains srcValue, in name order; an empty srcValue lists them all.
        /// </summary>
        public static List<MstApplicantViewModel> GetAllApplicant(string srcValue, string id_org)
        {
            List<MstApplicantViewModel> data;
            using (var db = new DbEntities())
            {
                // Writing is_active != false keeps both true and null rows, which is how a null
                // flag counts as active.
                var query = db.t_mst_applicant.Where(a => a.id_org == id_org && a.is_active != false);
                // The name filter is added only when srcValue has text, so a null or empty value
                // leaves the list unfiltered.
                if (!string.IsNullOrEmpty(srcValue))
                    query = query.Where(a => a.fullname.Contains(srcValue));

                data = query.OrderBy(a => a.fullname).Select(a => new MstApplicantViewModel
                {
                    id_applicant = a.id_applicant,
                    identity_type = a.t_mst_lookup1.lookup_value,
                    nik = a.emp_no,
                    id_card = a.identity_number,
                    full_name = a.fullname,
                    job_id = a.id_job,
                    job_name = a.t_mst_job.job_name,
                    date_of_birth = a.birth_date,
                    nationality_name = a.t_mst_loc_country.country_name
                }).ToList();
            }

            // Display dates are filled after the context is disposed, using dates already loaded
            // into each item.
            foreach (var item in data)
            {
                item.date_of_birth_text = DateHelper.Display(item.date_of_birth);
            }
            return data;
        }
    }
}

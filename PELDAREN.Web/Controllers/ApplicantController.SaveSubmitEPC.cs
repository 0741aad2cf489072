/*
 * Saves an applicant's technical licence form: it updates the main licence record, creates or
 * updates that licence's child rows from the posted view model, then redirects to the applicant
 * index. The applicant's job_id picks one of two branches. JOB01/JOB06 writes flying hours plus
 * category, type, PPC, instrument, medical and EPC rows. JOB02/JOB07 writes type, recurrent-type,
 * competency-check and medical rows, and any other job_id changes nothing. Both branches can also
 * create or update a second WTI licence record and its one uploaded document. Each child list
 * follows one rule: a filled key field with an empty transaction id inserts a row with a fresh
 * GUID, both filled updates the row found by that id, and an empty key field skips the item.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.DAL;
using System.Data.Entity;
using System.IO;
using PELDAREN.Models;
using PELDAREN.Helpers;
using Newtonsoft.Json;

namespace PELDAREN.Web.Controllers
{
    public partial class ApplicantController : Controller
    {
        #region EPC

        /// <summary>
        /// Reads model.License, model.Applicant and, when WTISopTypeId is set, model.WTILicense
        /// directly, so those parts must be present in the posted model for either branch to run.
        /// </summary>
        public async Task<ActionResult> SaveSubmitEPC(MstApplicantTechnicalFormViewModel model)
        {
            // The main licence id: it finds the row updated below, is stamped as id_trx_license on
            // every child row inserted here, and becomes license_no of a newly created WTI
            // licence.
            string idTrxLicense = model.License.id_trx_license;
            string sopAbbr = "I";
            // Fetches the lookup entry with abbreviation "I" for model.LicenseId. Its id_lookup
            // feeds the medical-class mapping in both branches and the id_sop_type of new EPC
            // rows, so it is needed whenever medical or EPC items are posted.
            var licenseType = MstLookupDAL.GetLookupByLookupAbbr(sopAbbr, model.LicenseId);

            // Only these two job ids take this branch; the second branch handles JOB02 and JOB07,
            // and any other value leaves every record unchanged.
            if (model.Applicant.job_id == "JOB01" || model.Applicant.job_id == "JOB06")
            {
                // The main licence row must already exist, because this form edits it rather than
                // creating it. Each save puts it back in the NEW workflow status and refreshes the
                // update audit fields.
                var trxLicense = db.t_trx_license_technical.Where(x => x.id_trx_license == idTrxLicense).FirstOrDefault();
                
                // Hours and radio number are copied here and again onto the WTI record below, so
                // both records hold the same values after a save.
                trxLicense.total_flying_hours = model.TotalFlyingHours;
                trxLicense.radio_phone_no = model.Applicant.radio_telephone_number;
                trxLicense.id_wf_status = WorkflowStatus.NEW;
                trxLicense.updated_by = User.Identity.Name;
                trxLicense.updated_date = DateTime.Now;

                // The WTI licence is handled only when a WTI SOP type was chosen. An empty
                // WTISopTypeId leaves any existing WTI record and its document untouched.
                if (!string.IsNullOrEmpty(model.WTISopTypeId))
                {
                    var idTrxLicenseWTI = model.WTILicense.id_trx_license;
                    // A filled WTI id means that record was saved earlier, so it is edited in
                    // place: SOP type, hours, radio number, status and audit fields change, while
                    // its licence type stays as stored.
                    if (!string.IsNullOrEmpty(idTrxLicenseWTI))
                    {
                        var trxLicenseWTI = db.t_trx_license_technical.Where(x => x.id_trx_license == idTrxLicenseWTI).FirstOrDefault();
                        trxLicenseWTI.id_sop_type = model.WTISopTypeId;
                        trxLicenseWTI.total_flying_hours = model.TotalFlyingHours;
                        trxLicenseWTI.radio_phone_no = model.Applicant.radio_telephone_number;
                        trxLicenseWTI.id_wf_status = WorkflowStatus.NEW;
                        trxLicenseWTI.updated_by = User.Identity.Name;
                        trxLicenseWTI.updated_date = DateTime.Now;
                    }
                    else
                    {
                        // No WTI record exists yet, so a new upper-case GUID becomes its id. The
                        // same variable is reused below to find or attach the uploaded document.
                        // license_no holds the main licence id, which links the two records, and
                        // notes is fixed to "Written Exam".
                        idTrxLicenseWTI = Guid.NewGuid().ToString().ToUpper();
                        db.t_trx_license_technical.Add(new t_trx_license_technical()
                        {
                            id_trx_license = idTrxLicenseWTI,
                            id_license_category = model.License.id_license_category,
                            id_license_type = model.WTILicenseTypeId,
                            id_sop_type = model.WTISopTypeId,
                            id_applicant = model.Applicant.id_applicant,
                            radio_phone_no = model.Applicant.radio_telephone_number,
                            total_flying_hours = model.TotalFlyingHours,
                            license_no = idTrxLicense,
                            notes = "Written Exam",
                            id_wf_status = WorkflowStatus.NEW,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });

                        
                    }

                    // The WTI document comes from the multipart field "_WTISopTypeDocFile". If
                    // that field was not posted, nothing is done to the stored document.
                    var fileWTISopTypeDoc = Request.Files["_WTISopTypeDocFile"];

                    if (fileWTISopTypeDoc != null)
                    {
                        // Disposing the BinaryReader also closes the uploaded file's stream, so
                        // the bytes must be read inside this block.
                        using (var fileWTISopTypeDocReader = new BinaryReader(fileWTISopTypeDoc.InputStream))
                        {
                            // At most one document per WTI licence is maintained here: the first
                            // row with this licence id is overwritten, otherwise a row is
                            // inserted. When the WTI record was created just above in this
                            // request, its fresh id has no stored document, so this query finds
                            // none and the insert path runs.
                            var trxWTIDoc = db.t_trx_uploaded_document_technical.Where(x => x.id_trx_license == idTrxLicenseWTI).FirstOrDefault();
                            if (trxWTIDoc == null)
                            {
                                // ContentLength is cast to int for both the byte count read and
                                // the stored size; a 2,048-byte upload reads 2,048 bytes and
                                // stores 2,048 in doc_file_size. New documents start with
                                // is_satisfied set to true.
                                db.t_trx_uploaded_document_technical.Add(new t_trx_uploaded_document_technical()
                                {
                                    id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = idTrxLicenseWTI,
                                    id_doc_category = model.WTIDocCategoryId,
                                    doc_file_name = fileWTISopTypeDoc.FileName,
                                    doc_file_extension = Path.GetExtension(fileWTISopTypeDoc.FileName),
                                    doc_file_data = fileWTISopTypeDocReader.ReadBytes((int)fileWTISopTypeDoc.ContentLength),
                                    doc_file_size = (int)fileWTISopTypeDoc.ContentLength,
                                    is_satisfied = true,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by= User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                            }
                            else
                            {
                                // Replacing the file keeps the row's id, category, is_satisfied
                                // and creation fields. Only name, extension, bytes, size and
                                // update audit change. Path.GetExtension keeps the leading dot, so
                                // "scan.pdf" stores ".pdf".
                                trxWTIDoc.doc_file_name = fileWTISopTypeDoc.FileName;
                                trxWTIDoc.doc_file_extension = Path.GetExtension(fileWTISopTypeDoc.FileName);
                                trxWTIDoc.doc_file_data = fileWTISopTypeDocReader.ReadBytes((int)fileWTISopTypeDoc.ContentLength);
                                trxWTIDoc.doc_file_size = (int)fileWTISopTypeDoc.ContentLength;

                                trxWTIDoc.updated_by = User.Identity.Name;
                                trxWTIDoc.updated_date = DateTime.Now;
                            }
                        }
                        
                    }

                    
                }

                // An item with id_class_rating but no id_trx_category_rating is new and gets an
                // upper-case GUID. An item with both edits the stored row. An item without
                // id_class_rating is skipped, so clearing the class in the form neither deletes
                // nor changes a stored row.
                foreach (var item in model.LicAircraftCategoryRatings)
                {
                    if (!string.IsNullOrEmpty(item.id_class_rating) && string.IsNullOrEmpty(item.id_trx_category_rating))
                    {
                        db.t_trx_lic_aircraft_category_rating_technical.Add(new t_trx_lic_aircraft_category_rating_technical()
                        {
                            id_trx_license = idTrxLicense,
                            id_trx_category_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_class_rating = item.id_class_rating,
                            issued_date = item.issued_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }
                    else if (!string.IsNullOrEmpty(item.id_class_rating) && !string.IsNullOrEmpty(item.id_trx_category_rating))
                    {
                        // Edits are matched by the transaction id alone, and the result is used at
                        // once, so the posted id must belong to a stored row.
                        var instance = db.t_trx_lic_aircraft_category_rating_technical.Where(x => x.id_trx_category_rating == item.id_trx_category_rating).FirstOrDefault();
                        instance.id_class_rating = item.id_class_rating;
                        instance.issued_date = item.issued_date;
                        instance.updated_by = User.Identity.Name;
                        instance.updated_date = DateTime.Now;
                    }
                }

                // Type ratings use the same insert, update or skip rule, keyed on id_type_rating
                // and id_trx_type_rating; type_rating_name is stored beside the id as posted.
                foreach (var item in model.LicAircraftTypeRatings)
                {
                    if (!string.IsNullOrEmpty(item.id_type_rating) && string.IsNullOrEmpty(item.id_trx_type_rating))
                    {
                        db.t_trx_lic_aircraft_type_rating_technical.Add(new t_trx_lic_aircraft_type_rating_technical()
                        {
                            id_trx_license = idTrxLicense,
                            id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_type_rating = item.id_type_rating,
                            type_rating_name = item.type_rating_name,
                            issued_date = item.issued_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }
                    else if (!string.IsNullOrEmpty(item.id_type_rating) && !string.IsNullOrEmpty(item.id_trx_type_rating))
                    {
                        var instance = db.t_trx_lic_aircraft_type_rating_technical.Where(x => x.id_trx_type_rating == item.id_trx_type_rating).FirstOrDefault();
                        instance.id_type_rating = item.id_type_rating;
                        instance.type_rating_name = item.type_rating_name;
                        instance.issued_date = item.issued_date;
                        instance.updated_by = User.Identity.Name;
                        instance.updated_date = DateTime.Now;
                    }
                }

                // PPC rows use id_ppc_type_rating as the key field and id_trx_lic_ppc as the
                // stored id. Check and expiry dates, simulator type and ppc_pic are copied as
                // posted, with no check on date order.
                foreach (var item in model.PPCTypeRatings)
                {
                    if (!string.IsNullOrEmpty(item.id_ppc_type_rating) && string.IsNullOrEmpty(item.id_trx_lic_ppc))
                    {
                        db.t_trx_lic_ppc_technical.Add(new t_trx_lic_ppc_technical()
                        {
                            id_trx_license = idTrxLicense,
                            id_trx_lic_ppc = Guid.NewGuid().ToString().ToUpper(),
                            id_ppc_type_rating = item.id_ppc_type_rating,
                            ppc_type_rating = item.ppc_type_rating,
                            id_air_sim_type = item.id_air_sim_type,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            ppc_pic = item.ppc_pic,
                            is_active = true,
                            is_history = false,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }
                    else if (!string.IsNullOrEmpty(item.id_ppc_type_rating) && !string.IsNullOrEmpty(item.id_trx_lic_ppc))
                    {
                        // Only the posted fields and update audit change; is_history and is_active
                        // keep their stored values.
                        var instance = db.t_trx_lic_ppc_technical.Where(x => x.id_trx_lic_ppc == item.id_trx_lic_ppc).FirstOrDefault();
                        instance.id_ppc_type_rating = item.id_ppc_type_rating;
                        instance.ppc_type_rating = item.ppc_type_rating;
                        instance.id_air_sim_type = item.id_air_sim_type;
                        instance.checked_date = item.checked_date;
                        instance.expired_date = item.expired_date;
                        instance.ppc_pic = item.ppc_pic;
                        instance.updated_by = User.Identity.Name;
                        instance.updated_date = DateTime.Now;
                    }
                }

                // Instrument ratings are keyed on id_air_sim_type, so an item without a simulator
                // type is skipped even if its dates are filled.
                foreach (var item in model.LicInstrumentRatings)
                {
                    if (!string.IsNullOrEmpty(item.id_air_sim_type) && string.IsNullOrEmpty(item.id_trx_lic_instrument_rating))
                    {
                        db.t_trx_lic_instrument_rating_technical.Add(new t_trx_lic_instrument_rating_technical()
                        {
                            id_trx_lic_instrument_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = idTrxLicense,
                            id_air_sim_type = item.id_air_sim_type,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }
                    else if (!string.IsNullOrEmpty(item.id_air_sim_type) && !string.IsNullOrEmpty(item.id_trx_lic_instrument_rating))
                    {
                        var instance = db.t_trx_lic_instrument_rating_technical.Where(x => x.id_trx_lic_instrument_rating == item.id_trx_lic_instrument_rating).FirstOrDefault();
                        instance.id_air_sim_type = item.id_air_sim_type;
                        instance.checked_date = item.checked_date;
                        instance.expired_date = item.expired_date;
                        instance.updated_by = User.Identity.Name;
                        instance.updated_date = DateTime.Now;
                    }
                }

                // Medical certificates are saved only when med_certi_no is filled. Beyond that,
                // the stored id alone decides between insert and update.
                foreach (var item in model.LicMedicalCertificates)
                {
                    if (!string.IsNullOrEmpty(item.med_certi_no))
                    {
                        // gg holds the value GetMappingSopMedicalClassID returns for the lookup id
                        // and the posted number. That returned value, not the raw input, goes into
                        // med_certi_no on both insert and update.
                        var gg = TrxLicMedicalCertificateDAL.GetMappingSopMedicalClassID(licenseType.id_lookup, item.med_certi_no);
                        if (string.IsNullOrEmpty(item.id_trx_lic_med_certi))
                        {
                            db.t_trx_lic_medical_certificate_technical.Add(new t_trx_lic_medical_certificate_technical()
                            {
                                id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = idTrxLicense,
                                med_certi_no = gg,
                                from_date = item.from_date,
                                until_date = item.until_date,
                                is_history = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                        else
                        {
                            // The matched row gets the mapped number and the posted validity
                            // dates; its licence link stays as stored.
                            var instance = db.t_trx_lic_medical_certificate_technical.Where(x => x.id_trx_lic_med_certi == item.id_trx_lic_med_certi).FirstOrDefault();
                            instance.med_certi_no = gg;
                            instance.from_date = item.from_date;
                            instance.until_date = item.until_date;
                            instance.updated_by = User.Identity.Name;
                            instance.updated_date = DateTime.Now;
                        }
                    }
                }

                // EPC rows are written only in this branch; the JOB02/JOB07 branch does not read
                // LicEPCs.
                foreach (var item in model.LicEPCs)
                {
                    // Items pass when level's string form is non-empty. There is no other key
                    // field, so the stored id alone decides between insert and update.
                    if (!string.IsNullOrEmpty(item.level.ToString()))
                    {
                        DateTime? DateOfExam = null; DateTime? ExpiryDate = null;
                        // For level 6, both dates are stored as null. For any other level, such as
                        // 4, the posted exam and expiry dates are kept. On update, changing a
                        // row's level to 6 also clears dates it already held.
                        if (item.level != 6)
                        {
                            DateOfExam = item.date_of_exam;
                            ExpiryDate = item.expiry_date;
                        }
                        if (string.IsNullOrEmpty(item.id_trx_lic_epc))
                        {
                            // New EPC rows take model.LicenseId as licence type and the looked-up
                            // id_lookup as SOP type. Their id is Guid.ToString() without ToUpper,
                            // so it is lower-case, unlike the other ids generated in this method.
                            db.t_trx_lic_epc_technical.Add(new t_trx_lic_epc_technical()
                            {
                                id_trx_license = idTrxLicense,
                                id_trx_lic_epc = Guid.NewGuid().ToString(),
                                id_license_type = model.LicenseId,
                                id_sop_type = licenseType.id_lookup,
                                level = item.level,
                                date_of_exam = DateOfExam,
                                expiry_date = ExpiryDate,
                                is_history = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                        else
                        {
                            // Updates change only level, the two dates and the audit fields; the
                            // licence type and SOP type set at insert stay as they were.
                            var instance = db.t_trx_lic_epc_technical.Where(x => x.id_trx_lic_epc == item.id_trx_lic_epc).FirstOrDefault();
                            instance.level = item.level;
                            instance.expiry_date = ExpiryDate;
                            instance.date_of_exam = DateOfExam;
                            instance.updated_by = User.Identity.Name;
                            instance.updated_date = DateTime.Now;
                        }
                    }
                }

            }
            else if (model.Applicant.job_id == "JOB02" || model.Applicant.job_id == "JOB07")
            {
                // In this branch the main licence gets only the status and audit fields; flying
                // hours and radio number are not written.
                var trxLicense = db.t_trx_license_technical.Where(x => x.id_trx_license == idTrxLicense).FirstOrDefault();
                
                trxLicense.id_wf_status = WorkflowStatus.NEW;
                trxLicense.updated_by = User.Identity.Name;
                trxLicense.updated_date = DateTime.Now;

                // Same WTI handling as the first branch, except that flying hours and radio number
                // are neither updated on an existing WTI record nor set on a new one.
                if (!string.IsNullOrEmpty(model.WTISopTypeId))
                {
                    var idTrxLicenseWTI = model.WTILicense.id_trx_license;
                    if (!string.IsNullOrEmpty(idTrxLicenseWTI))
                    {
                        var trxLicenseWTI = db.t_trx_license_technical.Where(x => x.id_trx_license == idTrxLicenseWTI).FirstOrDefault();
                        trxLicenseWTI.id_sop_type = model.WTISopTypeId;
                        trxLicenseWTI.id_wf_status = WorkflowStatus.NEW;
                        trxLicenseWTI.updated_by = User.Identity.Name;
                        trxLicenseWTI.updated_date = DateTime.Now;
                    }
                    else
                    {
                        // As above, the new WTI record links to the main licence through
                        // license_no, and its fresh id is reused for the document lookup that
                        // follows.
                        idTrxLicenseWTI = Guid.NewGuid().ToString().ToUpper();
                        db.t_trx_license_technical.Add(new t_trx_license_technical()
                        {
                            id_trx_license = idTrxLicenseWTI,
                            id_license_category = model.License.id_license_category,
                            id_license_type = model.WTILicenseTypeId,
                            id_sop_type = model.WTISopTypeId,
                            id_applicant = model.Applicant.id_applicant,
                            license_no = idTrxLicense,
                            notes = "Written Exam",
                            id_wf_status = WorkflowStatus.NEW,
                            is_draft = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }

                    // Reads the same upload field as the first branch; the find-or-insert of the
                    // single WTI document works the same way.
                    var fileWTISopTypeDoc = Request.Files["_WTISopTypeDocFile"];

                    if (fileWTISopTypeDoc != null)
                    {
                        using (var fileWTISopTypeDocReader = new BinaryReader(fileWTISopTypeDoc.InputStream))
                        {
                            var trxWTIDoc = db.t_trx_uploaded_document_technical.Where(x => x.id_trx_license == idTrxLicenseWTI).FirstOrDefault();
                            if (trxWTIDoc == null)
                            {
                                db.t_trx_uploaded_document_technical.Add(new t_trx_uploaded_document_technical()
                                {
                                    id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                    id_trx_license = idTrxLicenseWTI,
                                    id_doc_category = model.WTIDocCategoryId,
                                    doc_file_name = fileWTISopTypeDoc.FileName,
                                    doc_file_extension = Path.GetExtension(fileWTISopTypeDoc.FileName),
                                    doc_file_data = fileWTISopTypeDocReader.ReadBytes((int)fileWTISopTypeDoc.ContentLength),
                                    doc_file_size = (int)fileWTISopTypeDoc.ContentLength,
                                    is_satisfied = true,
                                    is_active = true,
                                    created_by = User.Identity.Name,
                                    created_date = DateTime.Now,
                                    updated_by = User.Identity.Name,
                                    updated_date = DateTime.Now
                                });
                            }
                            else
                            {
                                trxWTIDoc.doc_file_name = fileWTISopTypeDoc.FileName;
                                trxWTIDoc.doc_file_extension = Path.GetExtension(fileWTISopTypeDoc.FileName);
                                trxWTIDoc.doc_file_data = fileWTISopTypeDocReader.ReadBytes((int)fileWTISopTypeDoc.ContentLength);
                                trxWTIDoc.doc_file_size = (int)fileWTISopTypeDoc.ContentLength;

                                trxWTIDoc.updated_by = User.Identity.Name;
                                trxWTIDoc.updated_date = DateTime.Now;
                            }
                        }
                    }
                    
                }

                // Type ratings are saved in both branches with the same key fields and the same
                // insert, update or skip rule.
                foreach (var item in model.LicAircraftTypeRatings)
                {
                    if (!string.IsNullOrEmpty(item.id_type_rating) && string.IsNullOrEmpty(item.id_trx_type_rating))
                    {
                        db.t_trx_lic_aircraft_type_rating_technical.Add(new t_trx_lic_aircraft_type_rating_technical()
                        {
                            id_trx_license = idTrxLicense,
                            id_trx_type_rating = Guid.NewGuid().ToString().ToUpper(),
                            id_type_rating = item.id_type_rating,
                            type_rating_name = item.type_rating_name,
                            issued_date = item.issued_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }
                    else if (!string.IsNullOrEmpty(item.id_type_rating) && !string.IsNullOrEmpty(item.id_trx_type_rating))
                    {
                        var instance = db.t_trx_lic_aircraft_type_rating_technical.Where(x => x.id_trx_type_rating == item.id_trx_type_rating).FirstOrDefault();
                        instance.id_type_rating = item.id_type_rating;
                        instance.type_rating_name = item.type_rating_name;
                        instance.issued_date = item.issued_date;
                        instance.updated_by = User.Identity.Name;
                        instance.updated_date = DateTime.Now;
                    }
                }

                // Recurrent type-of-aircraft rows are keyed on id_rating. Items without it are
                // skipped, and items with id_trx_recurrent_type update the matching stored row
                // with the posted rating and dates.
                foreach (var item in model.LicRecurrentTypeOfAircrafts)
                {
                    if (!string.IsNullOrEmpty(item.id_rating) && string.IsNullOrEmpty(item.id_trx_recurrent_type))
                    {
                        db.t_trx_lic_recurrent_type_of_aircraft_technical.Add(new t_trx_lic_recurrent_type_of_aircraft_technical()
                        {
                            id_trx_recurrent_type = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = idTrxLicense,
                            id_rating = item.id_rating,
                            rating = item.rating,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }
                    else if (!string.IsNullOrEmpty(item.id_rating) && !string.IsNullOrEmpty(item.id_trx_recurrent_type))
                    {
                        var instance = db.t_trx_lic_recurrent_type_of_aircraft_technical.Where(x => x.id_trx_recurrent_type == item.id_trx_recurrent_type).FirstOrDefault();
                        instance.id_rating = item.id_rating;
                        instance.rating = item.rating;
                        instance.checked_date = item.checked_date;
                        instance.expired_date = item.expired_date;
                        instance.updated_by = User.Identity.Name;
                        instance.updated_date = DateTime.Now;
                    }
                }

                // Competency checks use the same rule keyed on id_rating, but the value is stored
                // in the entity's id_ratting field on both insert and update.
                foreach (var item in model.LicCompetencyChecks)
                {
                    if (!string.IsNullOrEmpty(item.id_rating) && string.IsNullOrEmpty(item.id_trx_lic_competency_check))
                    {
                        db.t_trx_lic_competency_check_technical.Add(new t_trx_lic_competency_check_technical()
                        {
                            id_trx_lic_competency_check = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = idTrxLicense,
                            id_ratting = item.id_rating,
                            rating = item.rating,
                            checked_date = item.checked_date,
                            expired_date = item.expired_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }
                    else if (!string.IsNullOrEmpty(item.id_rating) && !string.IsNullOrEmpty(item.id_trx_lic_competency_check))
                    {
                        var instance = db.t_trx_lic_competency_check_technical.Where(x => x.id_trx_lic_competency_check == item.id_trx_lic_competency_check).FirstOrDefault();
                        instance.id_ratting = item.id_rating;
                        instance.rating = item.rating;
                        instance.checked_date = item.checked_date;
                        instance.expired_date = item.expired_date;
                        instance.updated_by = User.Identity.Name;
                        instance.updated_date = DateTime.Now;
                    }
                }

                // Medical certificates are handled as in the first branch, with the number mapped
                // through the same lookup id before it is stored.
                foreach (var item in model.LicMedicalCertificates)
                {
                    if (!string.IsNullOrEmpty(item.med_certi_no))
                    {
                        var gg = TrxLicMedicalCertificateDAL.GetMappingSopMedicalClassID(licenseType.id_lookup, item.med_certi_no);
                        if (string.IsNullOrEmpty(item.id_trx_lic_med_certi))
                        {
                            db.t_trx_lic_medical_certificate_technical.Add(new t_trx_lic_medical_certificate_technical()
                            {
                                id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = idTrxLicense,
                                med_certi_no = gg,
                                from_date = item.from_date,
                                until_date = item.until_date,
                                is_history = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                        else
                        {
                            var instance = db.t_trx_lic_medical_certificate_technical.Where(x => x.id_trx_lic_med_certi == item.id_trx_lic_med_certi).FirstOrDefault();
                            instance.med_certi_no = gg;
                            instance.from_date = item.from_date;
                            instance.until_date = item.until_date;
                            instance.updated_by = User.Identity.Name;
                            instance.updated_date = DateTime.Now;
                        }
                    }
                }
            }



            // SaveChanges runs once, after whichever branch ran, so all of this request's inserts
            // and edits go through one call. With any other job_id this method has added or edited
            // nothing. An exception here is caught with no handling, and the redirect below runs
            // whether or not the save succeeded.
            try
            {
                db.SaveChanges();
            }
            catch (Exception)
            {
            }

            // Always ends on the applicant index, and no model state or result is passed along to
            // it.
            return RedirectToAction("Index", "Applicant");
        }

        #endregion


    }
}

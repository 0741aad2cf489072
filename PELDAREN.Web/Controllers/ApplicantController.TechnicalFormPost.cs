/*
 * Saves an applicant's technical license form by turning the posted view model into one main
 * license row plus child rows. All rows are added to the shared db context and written by a single
 * SaveChanges, then the user is redirected to the applicant index. The applicant's job_id picks
 * which sections are stored. JOB01/JOB06 and JOB02/JOB07 share the main row, type rating, medical
 * certificate and written-exam handling but differ in the other sections, and any other job_id
 * adds nothing. Every child row points to the main row through idTrxLicense, so that id must be
 * settled first, and the cleanup procedure for it runs before any new row is queued.
 */
namespace PELDAREN.Web.Controllers
{
    #region Using Namespaces
    using PELDAREN.DAL;
    using PELDAREN.Helpers;
    using PELDAREN.Models;
    using PELDAREN.Services;
    using PELDAREN.ViewModels;
    using System;
    using System.Data.Entity;
    using System.IO;
    using System.Threading.Tasks;
    using System.Web;
    using System.Web.Mvc;
    #endregion
    public partial class ApplicantController : Controller
    {
		#region Applicant Technical Form
        /// <summary>
        /// Always ends in a redirect after the save and never returns the form view. The model
        /// carries the applicant, the optional saved license and one list per section. Each list
        /// item is stored only when its key field is non-empty.
        /// </summary>
        public async Task<ActionResult> TechnicalFormPost(MstApplicantTechnicalFormViewModel model)
        {
            var licenseNo = string.Empty;
            var aircraftCategoryRating = string.Empty;
            // Default id for a first-time license, an uppercase GUID string. It is replaced below
            // when the model carries a saved license id, so resubmitting an existing license
            // reuses its id instead of creating a second one.
            var idTrxLicense = Guid.NewGuid().ToString().ToUpper();

            // JOB01 and JOB06 store category ratings, type ratings, PPC, EPC, instrument ratings
            // and medical certificates. The comparisons are exact and case-sensitive, so a value
            // such as "job01" matches neither branch, and only SaveChanges and the redirect run.
            if (model.Applicant.job_id == "JOB01" || model.Applicant.job_id == "JOB06")
            {
                // An existing license is recognised by a non-empty id_trx_license, and then the
                // license number, id and category rating come from it. Otherwise the number and
                // category rating come from the new-license fields, and the GUID above is kept.
                if (model.License != null && !string.IsNullOrEmpty(model.License.id_trx_license))
                {
                    licenseNo = model.LicenseNo;
                    idTrxLicense = model.License.id_trx_license;
                    aircraftCategoryRating = model.License.aircraft_category_rating;
                }
                else
                {
                    licenseNo = model.LicenseNoNew;
                    aircraftCategoryRating = model.AircraftCategoryRatingId;
                }

                // Called with the settled id before any row is added to the context. The procedure
                // is invoked directly on the context rather than queued with the added entities,
                // so it runs ahead of the SaveChanges at the end.
                db.sp_cleanup_trx_license_technical(idTrxLicense);
                // Looks up the SOP type by the abbreviation "I" and the chosen license type. Its
                // id_lookup is reused for the main row, each EPC row and the medical certificate
                // mapping, so all of them refer to one SOP type.
                var sopType = MstLookupDAL.GetLookupByLookupAbbr("I", model.LicenseId);
                // The main license row starts its workflow at NEW and is saved as non-draft and
                // active. Created and updated fields both get the current user name and the local
                // server time.
                db.t_trx_license_technical.Add(new t_trx_license_technical
                {
                    id_trx_license = idTrxLicense,
                    id_license_category = model.License.id_license_category,
                    id_license_type = model.LicenseId,
                    id_sop_type = sopType.id_lookup,
                    id_applicant = model.Applicant.id_applicant,
                    aircraft_category_rating = aircraftCategoryRating,
                    radio_phone_no = model.Applicant.radio_telephone_number,
                    total_flying_hours = model.TotalFlyingHours,
                    license_no = licenseNo,
                    id_wf_status = WorkflowStatus.NEW,
                    is_draft = false,
                    is_active = true,
                    created_by = User.Identity.Name,
                    created_date = DateTime.Now,
                    updated_by = User.Identity.Name,
                    updated_date = DateTime.Now
                });

                // Each category rating with a class rating id becomes a child row with its own
                // uppercase GUID. Blank rows posted by the form are skipped, and every section
                // below follows the same rule with its own key field.
                foreach (var item in model.LicAircraftCategoryRatings)
                {
                    if (!string.IsNullOrEmpty(item.id_class_rating))
                    {
                        db.t_trx_lic_aircraft_category_rating_technical.Add(new t_trx_lic_aircraft_category_rating_technical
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
                }

                // Type ratings keep both the posted id and the display name, plus the issued date.
                foreach (var item in model.LicAircraftTypeRatings)
                {
                    if (!string.IsNullOrEmpty(item.id_type_rating))
                    {
                        db.t_trx_lic_aircraft_type_rating_technical.Add(new t_trx_lic_aircraft_type_rating_technical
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
                }

                // PPC rows copy the rating, simulator type, check and expiry dates and ppc_pic as
                // posted. Only id_ppc_type_rating decides whether a row is kept.
                foreach (var item in model.PPCTypeRatings)
                {
                    if (!string.IsNullOrEmpty(item.id_ppc_type_rating))
                    {
                        db.t_trx_lic_ppc_technical.Add(new t_trx_lic_ppc_technical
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
                }

                foreach (var item in model.LicEPCs)
                {
                    // The level is tested through its text form, so an item is skipped only when
                    // that text is empty.
                    if (!string.IsNullOrEmpty(item.level.ToString()))
                    {
                        var lic_date_of_exam = default(DateTime?);
                        var lic_expiry_date = default(DateTime?);

                        // Level 6 rows are stored without exam and expiry dates, whatever the form
                        // sent, while every other level copies both. For example, level 4 with an
                        // exam date keeps that date, but level 6 with the same date stores null
                        // for both fields.
                        if (item.level != 6)
                        {
                            lic_date_of_exam = item.date_of_exam;
                            lic_expiry_date = item.expiry_date;
                        }

                        // EPC rows also carry the license type and SOP type of the main row. Their
                        // id is the GUID in its default lowercase form, unlike the uppercase ids
                        // of the other rows.
                        db.t_trx_lic_epc_technical.Add(new t_trx_lic_epc_technical
                        {
                            id_trx_license = idTrxLicense,
                            id_trx_lic_epc = Guid.NewGuid().ToString(),
                            id_license_type = model.LicenseId,
                            id_sop_type = sopType.id_lookup,
                            level = item.level,
                            date_of_exam = lic_date_of_exam,
                            expiry_date = lic_expiry_date,
                            is_history = false,
                            is_active = true,
                            created_by = User.Identity.Name,
                            created_date = DateTime.Now,
                            updated_by = User.Identity.Name,
                            updated_date = DateTime.Now
                        });
                    }
                }

                foreach (var item in model.LicInstrumentRatings)
                {
                    // Instrument ratings are kept only when a simulator type is chosen, and they
                    // copy the check and expiry dates.
                    if (!string.IsNullOrEmpty(item.id_air_sim_type))
                    {
                        db.t_trx_lic_instrument_rating_technical.Add(new t_trx_lic_instrument_rating_technical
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
                }

                foreach (var item in model.LicMedicalCertificates)
                {
                    if (!string.IsNullOrEmpty(item.med_certi_no))
                    {
                        // The posted certificate number is mapped through the SOP type, and the
                        // mapped value is what goes into med_certi_no. The raw form value itself
                        // is not saved.
                        var licMedicalCertiId = TrxLicMedicalCertificateDAL.GetMappingSopMedicalClassID(sopType.id_lookup, item.med_certi_no);
                        db.t_trx_lic_medical_certificate_technical.Add(new t_trx_lic_medical_certificate_technical
                        {
                            id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = idTrxLicense,
                            med_certi_no = licMedicalCertiId,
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
                }

                // A written-exam SOP type adds a second, separate license row for the same
                // applicant with its own GUID. Its license_no holds idTrxLicense, the main row's
                // id, which ties the two rows together. This row has no aircraft category rating
                // and is marked with the note "Written Exam".
                if (!string.IsNullOrEmpty(model.WTISopTypeId))
                {
                    var id_trx_license_wti = Guid.NewGuid().ToString().ToUpper();
                    db.t_trx_license_technical.Add(new t_trx_license_technical
                    {
                        id_trx_license = id_trx_license_wti,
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

                    // The supporting document comes from the request's file collection under the
                    // key "_WTISopTypeDocFile", not from the model. When nothing is posted under
                    // that key, no document row is added, but the exam row is still saved.
                    var file1 = Request.Files["_WTISopTypeDocFile"];
                    if (file1 != null)
                    {
                        // The whole upload is read into memory by its reported ContentLength and
                        // stored in the row together with its name, extension and size. The row is
                        // marked satisfied at once. Disposing the reader also closes the upload's
                        // input stream.
                        using (var binaryReader = new BinaryReader(file1.InputStream))
                        {
                            db.t_trx_uploaded_document_technical.Add(new t_trx_uploaded_document_technical
                            {
                                id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_trx_license_wti,
                                id_doc_category = model.WTIDocCategoryId,
                                doc_file_name = file1.FileName,
                                doc_file_extension = Path.GetExtension(file1.FileName),
                                doc_file_data = binaryReader.ReadBytes(file1.ContentLength),
                                doc_file_size = file1.ContentLength,
                                is_satisfied = true,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }
                }
            }
            else if (model.Applicant.job_id == "JOB02" || model.Applicant.job_id == "JOB07")
            {
                // JOB02 and JOB07 resolve the license id, main row, type ratings, medical
                // certificates and written exam just as above. In place of category ratings, PPC,
                // EPC and instrument ratings, they store recurrent type-of-aircraft checks and
                // competency checks.
                if (model.License != null && !string.IsNullOrEmpty(model.License.id_trx_license))
                {
                    licenseNo = model.LicenseNo;
                    idTrxLicense = model.License.id_trx_license;
                    aircraftCategoryRating = model.License.aircraft_category_rating;
                }
                else
                {
                    licenseNo = model.LicenseNoNew;
                    aircraftCategoryRating = model.AircraftCategoryRatingId;
                }

                // Cleanup runs with the settled id before the main row is queued, in the same
                // order as in the first branch.
                db.sp_cleanup_trx_license_technical(idTrxLicense);
                var sopType = MstLookupDAL.GetLookupByLookupAbbr("I", model.LicenseId);
                // Same main row fields as in the first branch, including the SOP type from the
                // lookup.
                db.t_trx_license_technical.Add(new t_trx_license_technical
                {
                    id_trx_license = idTrxLicense,
                    id_license_category = model.License.id_license_category,
                    id_license_type = model.LicenseId,
                    id_sop_type = sopType.id_lookup,
                    id_applicant = model.Applicant.id_applicant,
                    aircraft_category_rating = aircraftCategoryRating,
                    radio_phone_no = model.Applicant.radio_telephone_number,
                    total_flying_hours = model.TotalFlyingHours,
                    license_no = licenseNo,
                    id_wf_status = WorkflowStatus.NEW,
                    is_draft = false,
                    is_active = true,
                    created_by = User.Identity.Name,
                    created_date = DateTime.Now,
                    updated_by = User.Identity.Name,
                    updated_date = DateTime.Now
                });

                // Type ratings are stored the same way as in the first branch.
                foreach (var item in model.LicAircraftTypeRatings)
                {
                    if (!string.IsNullOrEmpty(item.id_type_rating))
                    {
                        db.t_trx_lic_aircraft_type_rating_technical.Add(new t_trx_lic_aircraft_type_rating_technical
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
                }

                // Recurrent type-of-aircraft rows keep the rating id and name with check and
                // expiry dates. Rows without id_rating are dropped.
                foreach (var item in model.LicRecurrentTypeOfAircrafts)
                {
                    if (!string.IsNullOrEmpty(item.id_rating))
                    {
                        db.t_trx_lic_recurrent_type_of_aircraft_technical.Add(new t_trx_lic_recurrent_type_of_aircraft_technical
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
                }

                // Competency checks are kept when id_rating is set and copy the rating name and
                // the check and expiry dates.
                foreach (var item in model.LicCompetencyChecks)
                {
                    if (!string.IsNullOrEmpty(item.id_rating))
                    {
                        // The posted id_rating goes into the entity's id_ratting column.
                        db.t_trx_lic_competency_check_technical.Add(new t_trx_lic_competency_check_technical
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
                }

                foreach (var item in model.LicMedicalCertificates)
                {
                    if (!string.IsNullOrEmpty(item.med_certi_no))
                    {
                        // The certificate number is mapped through the SOP type, as in the first
                        // branch.
                        var licMedicalCertiId = TrxLicMedicalCertificateDAL.GetMappingSopMedicalClassID(sopType.id_lookup, item.med_certi_no);
                        db.t_trx_lic_medical_certificate_technical.Add(new t_trx_lic_medical_certificate_technical
                        {
                            id_trx_lic_med_certi = Guid.NewGuid().ToString().ToUpper(),
                            id_trx_license = idTrxLicense,
                            med_certi_no = licMedicalCertiId,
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
                }

                if (!string.IsNullOrEmpty(model.WTISopTypeId))
                {
                    // The written-exam row and its optional document are built as in the first
                    // branch and linked to the main row through license_no.
                    var id_trx_license_wti = Guid.NewGuid().ToString().ToUpper();
                    db.t_trx_license_technical.Add(new t_trx_license_technical
                    {
                        id_trx_license = id_trx_license_wti,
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

                    var file1 = Request.Files["_WTISopTypeDocFile"];
                    if (file1 != null)
                    {
                        using (var binaryReader = new BinaryReader(file1.InputStream))
                        {
                            db.t_trx_uploaded_document_technical.Add(new t_trx_uploaded_document_technical
                            {
                                id_trx_uploaded_doc = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = id_trx_license_wti,
                                id_doc_category = model.WTIDocCategoryId,
                                doc_file_name = file1.FileName,
                                doc_file_extension = Path.GetExtension(file1.FileName),
                                doc_file_data = binaryReader.ReadBytes(file1.ContentLength),
                                doc_file_size = file1.ContentLength,
                                is_satisfied = true,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }
                }
            }

            try
            {
                // One SaveChanges writes every row queued by whichever branch ran. The catch
                // rethrows the exception unchanged, so a failed save reaches the caller as the
                // original exception and the redirect is not reached.
                db.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }

            // After a successful save the user is sent to the applicant index.
            return RedirectToAction("Index", "Applicant");
        }
        #endregion
    }
}

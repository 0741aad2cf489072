using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.ViewModels;
using PELDAREN.Services;
using System.Data.Entity;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.Owin;
using PELDAREN.DAL;
using PELDAREN.Helpers.Extensions;
using PELDAREN.Helpers;

namespace PELDAREN.Web.Controllers
{
    public partial class AMELApplicantController : Controller
    {
        public async Task<ActionResult> ReNewForm(string p_sn, string p_id_trx_license)
        {
            AMELFormViewModel model = await MapingRenewalInitial(p_sn, p_id_trx_license);
            if (model.TrxLicenseViewModel.id_sop_type == "WL39")
            {
                ViewBag.documentUploadStatus = false;
            }
            else
            {
                ViewBag.documentUploadStatus = true;
            }
            ViewBag.Logs = false;
            ViewBag.UploadDocumentForm = false;
            ViewBag.RemarkLog = false;
            ViewBag.WFActions = new List<WorkflowAction>();
            return View("AMEL-Renewal", model);
        }

        public async Task<ActionResult> ApplicantRenewAmelForm(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.RemarkLog = true;
            AMELFormViewModel model = await MapingRenewalInitial(p_sn, p_id_trx_license);
            if (model.TrxLicenseViewModel.id_sop_type == "WL39")
            {
                ViewBag.documentUploadStatus = false;
                List<WorkflowAction> wf_actions = WorkflowAction.GetWFActions(true, true, false);
                wf_actions[0].name = "Approved";
                ViewBag.WFActions = wf_actions;
            }
            else
            {
                ViewBag.WFActions = WorkflowAction.GetWFActions(true, false, true);
            }

            model.wf_activity_name = "ACT02";
            TempData["approval_data"] = model;
            return View("Approval", model);
        }


        [HttpPost]
        public ActionResult DocumentUploadAdd(MstDocUploadViewModel model)
        {

            TrxUploadedDocumentViewModel doc = new TrxUploadedDocumentViewModel();
            doc.id_document = model.id_document;
            doc.url_file = model.url_file;
            doc.file_name_on_disk = model.file_name_on_disk;
            doc.file_name_original = model.file_name_original;
            SPLApprovalViewModel modelO = (SPLApprovalViewModel)TempData["approval_data"];
            if (modelO.TrxUploadedDocumentViewModel == null)
            {
                modelO.TrxUploadedDocumentViewModel = new List<TrxUploadedDocumentViewModel>();
            }
            modelO.TrxUploadedDocumentViewModel.RemoveAll(a => a.MstDocUploadViewModel.id_trx_uploaded_doc == doc.id_trx_uploaded_doc);
            modelO.TrxUploadedDocumentViewModel.Add(doc);
            ViewBag.UploadDocumentForm = false;
            ViewBag.ActionMenu = false;
            ViewBag.RemarkLog = false;
            TempData["approval_data"] = modelO;
            return PartialView("_UploadedFile", modelO);
        }

        public async Task<ActionResult> ApprovalRenewAmelForm(string p_sn, string p_id_trx_license)
        {
            ViewBag.Logs = true;
            ViewBag.UploadDocumentForm = true;
            ViewBag.documentUploadNote = false;
            ViewBag.RemarkLog = false;
            ViewBag.documentUploadStatus = false;
            List<WorkflowAction> wf_actions = WorkflowAction.GetWFActions(true, true, false);
            wf_actions[0].name = "Approved";
            ViewBag.WFActions = wf_actions;

            AMELFormViewModel model = await MapingRenewalInitial(p_sn, p_id_trx_license);
            model.wf_activity_name = "ACT03";
            TempData["approval_data"] = model;
            return View("Approval", model);
        }

        [HttpPost]
        public ActionResult DocumentUploadRemove(TrxUploadedDocumentViewModel doc)
        {
            SPLApprovalViewModel model = (SPLApprovalViewModel)TempData["approval_data"];
            model.TrxUploadedDocumentViewModel.RemoveAll(a => a.MstDocUploadViewModel.id_trx_uploaded_doc == doc.id_trx_uploaded_doc);
            ViewBag.UploadDocumentForm = false;
            ViewBag.ActionMenu = false;
            ViewBag.RemarkLog = false;
            TempData["approval_data"] = model;
            return PartialView("_UploadedFile", model);
        }

        [HttpPost]
        public ActionResult DocumentUpload(SPLApprovalViewModel model)
        {
            List<TrxUploadedDocumentViewModel> uploads = (List<TrxUploadedDocumentViewModel>)TempData["approval_data_upload"];

            model.TrxUploadedDocumentViewModel = uploads;
            ViewBag.UploadDocumentForm = false;
            ViewBag.ActionMenu = false;
            ViewBag.RemarkLog = false;

            TempData["approval_data"] = model;

            return PartialView("_UploadedFile", model);
        }

        [HttpPost]
        public async Task<ActionResult> AMELApplicantRenewResubmit(AMELFormViewModel model)
        {
            try
            {
                SPLApprovalViewModel viewModel = (SPLApprovalViewModel)TempData["approval_data"];


                bool status = await AMELApplicantService.ApplicantResubmitRenewAMEL("ACT02", "ACT04", model, viewModel);
                if (status)
                {
                    ViewBag.success = true;
                    return View("Success");
                }
                else
                {
                    ViewBag.success = false;
                    return View("Success");
                }
            }
            catch
            {
                ViewBag.UploadDocumentForm = true;
                return View();
            }
        }

        

        [HttpPost]
        public ActionResult RemarkAdd(string p_remark)
        {
            SPLApprovalViewModel model = (SPLApprovalViewModel)TempData["approval_data"];
            ViewBag.UploadDocumentForm = false;
            ViewBag.ActionMenu = false;
            if (model.TrxLicenseViewModel.id_application_status == "STATUS05" || model.TrxLicenseViewModel.id_application_status == "STATUS12")
            {
                ViewBag.RemarkLog = true;
            }
            else
            {
                ViewBag.RemarkLog = false;
            }
            if (p_remark != "")
            {
                model.TrxLogEmailViewModel.remark = p_remark;
            }

            TempData["approval_data"] = model;

            return PartialView("_ReComForm", model);
        }




        [HttpPost]
        public async Task<ActionResult> AMELApplicantRenew(AMELFormViewModel model)
        {
            try
            {
                SPLApprovalViewModel viewModel = (SPLApprovalViewModel)TempData["approval_data"];

                bool status = await AMELApplicantService.AMELApplicantRenew("ACT02", "ACT03", model, viewModel);
                if (status)
                {
                    ViewBag.success = true;
                    return View("Success");
                }
                else
                {
                    ViewBag.success = false;
                    return View("Success");
                }
            }
            catch
            {
                ViewBag.UploadDocumentForm = true;
                return View();
            }
        }

        protected async Task<AMELFormViewModel> MapingRenewalInitial(string p_sn, string p_id_trx_license)
        {
            AMELFormViewModel model = new AMELFormViewModel();
            ViewBag.IsNew = false;
            ViewBag.IsApproval = false;
            ViewBag.isCustomer = true;
            ViewBag.UploadDocumentForm = false;

            using (PELDARENEntities db = new PELDARENEntities())
            {
                model.TrxLicenseViewModel = await db.TrxLicense.Where(a => a.id_trx_license == p_id_trx_license)
                .Select(a => new TrxLicenseViewModel
                {
                    id_trx_license = a.id_trx_license,
                    no_sn = a.no_sn,
                    id_application_status = a.id_application_status,
                    id_sop_type = a.id_sop_type,
                    tgl_efektif_mulai_berlaku_lisensi = a.tgl_efektif_mulai_berlaku_lisensi
                }).FirstOrDefaultAsync();

                model.MstLicenseHolderViewModel = await db.TrxLicense
                 .Where(a => a.id_trx_license == p_id_trx_license)
                 .Join(db.MstLicenseHolder,
                         a => a.IdLicenseHolder,
                         b => b.IdLicenseHolder,
                         (a, b) => new { b }
                 ).Select(c => new MstLicenseHolderViewModel
                 {
                     id_pegawai_perusahaan = c.b.id_pegawai_perusahaan,
                     nama_perusahaan = c.b.nama_perusahaan,
                     id_jabatan = c.b.id_jabatan,
                     jenis_kelamin = c.b.jenis_kelamin,
                     alamat_penagihan_1 = c.b.alamat_penagihan_1,
                     alamat_penagihan_3 = c.b.alamat_penagihan_3,
                     alamat_penagihan_2 = c.b.alamat_penagihan_2,
                     kode_pos_penagihan = c.b.kode_pos_penagihan,
                     id_provinsi_penagihan = c.b.id_provinsi_penagihan,
                     id_kota_penagihan = c.b.id_kota_penagihan,
                     id_kecamatan_penagihan = c.b.id_kecamatan_penagihan,
                     cellular_phone = c.b.cellular_phone,
                     telephone = c.b.telephone,
                     fax = c.b.fax,
                     email = c.b.email
                 }).FirstOrDefaultAsync();

                model.TrxUploadedDocumentViewModel = await db.TrxLicense
                    .Where(a => a.id_trx_license == p_id_trx_license)
                    .Join(db.TrxUploadedDocument,
                            a => new { a.id_trx_license, a.no_sn },
                            b => new { b.id_trx_license, b.no_sn },
                            (a, b) => new { b })
                    .Join(db.MstDocUpload.Where(a => a.trx_category == WorkflowActGroup.ACT02WFD02.ToString()),
                        c => c.b.id_document,
                        d => d.id_document,
                        (c, d) => new { d, c.b }
                    ).Select(e => new TrxUploadedDocumentViewModel
                    {
                        url_file = e.b.url_file,
                        id_document = e.b.id_document,
                        file_name_original = e.b.file_name_original,
                        id_trx_uploaded_doc = e.b.id_trx_uploaded_doc,
                        file_name_on_disk = e.b.file_name_on_disk,
                        MstDocUploadViewModel = new MstDocUploadViewModel
                        {
                            doc_name = e.d.doc_name
                        }
                    }).ToListAsync();
            }

            return model;
        }
    }
}

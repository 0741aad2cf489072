/*
 * Builds PDF reports and QR code images for license transactions and exam groups, and moves
 * licenses through an external workflow service. The PDF actions write a file into the site's
 * ~/Reports folder under a name taken from the request id, then redirect the browser to that
 * file's URL. SendEmail groups the selected licenses into a new exam group, marks each accepted
 * license as scanned and emails the current user a link to the group's exam report. UploadScan
 * closes the group, sets each license to delivered or rejected by its pass result, stores the
 * uploaded scan and emails each license creator. All database changes in these two actions are
 * queued on one context and saved in a single call, but workflow service calls take effect as they
 * are made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using PELDAREN.Models;
using PELDAREN.ViewModels;
using System.IO;
using PELDAREN.DAL;
using PELDAREN.Reports;
using PELDAREN.Services;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;
using System.Drawing;
using System.Drawing.Imaging;
using PELDAREN.Helpers;
using System.Data.Entity;
using System.Threading.Tasks;

namespace PELDAREN.Web.Controllers
{
    public class ReportsController : Controller
    {
        /// <summary>
        /// Returns null when the name holds any character invalid in a file name, such as a path
        /// separator, so an id like "a/b" cannot point outside ~/Reports; callers answer with 404.
        /// </summary>
        private string MapReportPath(string fileName)
        {
            if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return null;
            return Server.MapPath("~/Reports/" + fileName);
        }
        [HttpGet]
        public async Task<ActionResult> GetPDFReport(string id_trx_license)
        {

            // The PDF and the QR image share the id as their base name, so id "X1" gives X1.pdf
            // and X1.png in ~/Reports.
            string[] reportName = { id_trx_license + ".pdf" };
            string fileNamePdfReport = reportName[0].ToString();
            string locationPdfReport = MapReportPath(fileNamePdfReport);
            string[] reportNameQrCode = { id_trx_license + ".png" };
            string fileNameQrCode = reportNameQrCode[0].ToString();
            string locationQrCode = MapReportPath(fileNameQrCode);

            // Rejects a bad id before any data is loaded or any file is written.
            if (locationPdfReport == null || locationQrCode == null)
            {
                return HttpNotFound();
            }

            var model = SpGetTrxLicenseForPrintDeliveryCodeDAL.GetDataFirst(id_trx_license);
            // The first row supplies the delivery code for the QR image, while the full result set
            // goes to the report.
            var query = model.FirstOrDefault();

            // The QR image has to be written first because the PDF generator is handed its path.
            await QrCodeHelper.SaveBQrCodeImage(query.delivery_code, locationQrCode);
            await ReportsPdf.DeliveriCode(model, locationPdfReport, locationQrCode);

            HttpRequestBase request = this.Request;
            string appPath = HttpRuntime.AppDomainAppVirtualPath;

            if (appPath != "/")
                appPath += "/";

            string baseUrl = string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, appPath);
            return Redirect(baseUrl + "Reports/" + fileNamePdfReport);
        }

        /// <summary>
        /// Unlike GetPDFReport, renders the QR code entirely in memory and writes nothing to disk.
        /// </summary>
        public ActionResult ViewBarcodeImage(string barcodeText)
        {
            //this define the QR code configurations
            QrEncoder qrEncoder = new QrEncoder(ErrorCorrectionLevel.H);
            // Modules are drawn 4 pixels wide with a four-module quiet zone, using the highest
            // error correction level.
            QrCode qrCode = new QrCode();
            qrEncoder.TryEncode(barcodeText, out qrCode);

            //this prepare the foreground and background colors setups
            GraphicsRenderer renderer = new GraphicsRenderer(new FixedModuleSize(4, QuietZoneModules.Four), Brushes.Black, Brushes.White);
            //this is the memory stream to stream the image
            Stream semImageStream = new MemoryStream();
            //this converts the QRCode matrix into PNG image format
            renderer.WriteToStream(qrCode.Matrix, ImageFormat.Png, semImageStream);
            // Rewinds after writing; otherwise the result would stream from the end and send an
            // empty image.
            semImageStream.Position = 0;
            //this will allow the web to stream the file
            FileStreamResult semanticImageResult = new FileStreamResult(semImageStream, "image/png");
            //this will place the image name to return into the view
            semanticImageResult.FileDownloadName = string.Format("{0}.png", barcodeText);
            return semanticImageResult;
        }

        /// <summary>
        /// Only rows ticked in the posted list take part; the group name comes from a separate form
        /// field.
        /// </summary>
        [CustomAuthorize]
        public async Task<ActionResult> SendEmail(List<SpWfSelectTrxLicenseViewModel> model)
        {
            var data = model.Where(a => a.is_selected == true).ToList();

            var status = WorkflowStatus.SCAN;

            var description = Request.Form["group_name_for_print"];

            // The upper-case GUID is the group key and also becomes the report's file name, which
            // always passes MapReportPath's character check.
            Guid g;
            g = Guid.NewGuid();
            var groupExam = g.ToString().ToUpper();

            using (var db = new DbEntities())
            {
                // Nothing is stored until SaveChangesAsync, so leaving early through either catch
                // stores no rows from this request, though workflow calls already made for earlier
                // items stay done.
                try
                {
                    // insert t_trx_group_exam
                    db.t_trx_group_exam.Add(new t_trx_group_exam()
                    {
                        id_group_exam = groupExam,
                        group_name = description,
                        is_finish = false,
                        created_by = User.Identity.Name,
                        created_date = DateTime.Now,
                        updated_by = User.Identity.Name,
                        updated_date = DateTime.Now
                    });

                    foreach (var item in data)
                    {
                        var result = "0";
                        try
                        {
                            // Sends the "Y" action for the item's workflow serial number, using
                            // the application code kept in session.
                            result = ServiceInterface.DoActionWorkflow("Y", item.sn, Session["appCode"] as string);
                        }
                        catch (Exception)
                        {
                            return RedirectToAction(actionName: "InternalError", controllerName: "Error");
                        }

                        // Only a result of "1" counts as accepted; any other value leaves the item
                        // out of the group with no row, status change or note.
                        if (result == "1")
                        {

                            // insert t_trx_group_exam_item
                            db.t_trx_group_exam_dtl.Add(new t_trx_group_exam_dtl()
                            {
                                id_group_exam_dtl = Guid.NewGuid().ToString().ToUpper(),
                                id_group_exam = groupExam,
                                id_trx_license = item.id_trx_license
                            });

                            // Kemudian masukan data ke dalam tabel workflow t_trx_license, update id_wf_status
                            var trxLicense = db.t_trx_license.Where(a => a.id_trx_license == item.id_trx_license).FirstOrDefault();
                            // Every accepted license moves to the SCAN status, stamped with the
                            // current user.
                            trxLicense.id_wf_status = status;
                            trxLicense.updated_by = User.Identity.Name;
                            trxLicense.updated_date = DateTime.Now;

                            // insert t_trx_license_notes
                            db.t_trx_license_notes.Add(new t_trx_license_notes()
                            {
                                id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = item.id_trx_license,
                                wf_sn = item.sn,
                                notes = null,
                                is_draft = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                    }
                    // End Foreach

                    await db.SaveChangesAsync();

                    var username = User.Identity.Name;

                    // The link goes to the current user's own email address.
                    var getEmailByusername = db.t_mst_user_login.Where(a => a.UserName == username).FirstOrDefault().Email;

                    // Builds an absolute URL with the request's scheme, so the emailed link works
                    // outside the site.
                    var link = Url.Action("GetExamReportPDF", "Reports", new { id_group_exam = groupExam }, Request.Url.Scheme).ToString();

                    MstEmailDAL.PrintExamToInspector(getEmailByusername, link);
                }
                catch (Exception)
                {
                    // Any failure here, including the save or the email lookup, ends as a 404
                    // rather than an error page.
                    return HttpNotFound();
                }
            }

            // Sends the browser straight on to build and open the group's PDF.
            return RedirectToAction(actionName: "GetExamReportPDF", controllerName: "Reports", 
                routeValues: new { id_group_exam = groupExam });
        }

        /// <summary>
        /// Same file-and-redirect pattern as GetPDFReport, keyed by the exam group id instead of a
        /// license id.
        /// </summary>
        public async Task<ActionResult> GetExamReportPDF(string id_group_exam)
        {
            string[] reportName = { id_group_exam + ".pdf" };
            string fileNamePdfReport = reportName[0].ToString();
            string locationPdfReport = MapReportPath(fileNamePdfReport);

            if (locationPdfReport == null)
            {
                return HttpNotFound();
            }

            var model = await SpSelectExamReportsDAL.GetDataPrintExamUsingSpByIdLicense(id_group_exam);

            // A missing group gives 404 before any file is written.
            if (model == null) {
                return HttpNotFound();
            }

            await ReportsPdf.GetExamReport(model.SpSelectExamReportsViewModel, locationPdfReport);

            HttpRequestBase request = this.Request;
            string appPath = HttpRuntime.AppDomainAppVirtualPath;

            if (appPath != "/")
                appPath += "/";

            string baseUrl = string.Format("{0}://{1}{2}", request.Url.Scheme, request.Url.Authority, appPath);
            return Redirect(baseUrl + "Reports/" + fileNamePdfReport);
        }


        [CustomAuthorize]
        public async Task<ActionResult> UploadScan(string id_group_exam)
        {
            // The view receives whatever the stored procedure returns for the group id.
            var model = await SpSelectExamReportsDAL.GetDataPrintExamUsingSpByIdLicense(id_group_exam);
            return View(model);
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        [CustomAuthorize]
        public async Task<ActionResult> UploadScan(TrxGroupExamViewModel model)
        {
            // An invalid post skips all updates and falls through to reload the stored data below.
            if (ModelState.IsValid)
            {
                using (var db = new DbEntities())
                {
                    // The group is marked finished here, but only saved with everything else at
                    // the end.
                    var data = await db.t_trx_group_exam.FirstOrDefaultAsync(a => a.id_group_exam == model.id_group_exam);
                    data.is_finish = true;
                    data.updated_by = User.Identity.Name;
                    data.updated_date = DateTime.Now;

                    var result = "0";
                    string fileName = null;
                    // Pass results are read again from the database, not from the posted form; the
                    // posted list is used only for the emails.
                    var lastData = await SpSelectExamReportsDAL.GetDataPrintExamUsingSpByIdLicense(model.id_group_exam);
                    foreach (var item in lastData.SpSelectExamReportsViewModel)
                    {
                        string workflowStatus = WorkflowStatus.REJECTED;
                        string isSuccessWorkflow = "N";
                        // A null or false is_pass leaves the default of REJECTED with "N"; only
                        // true gives DELIVERED with "Y".
                        if (item.is_pass.GetValueOrDefault() && item.is_pass == true)
                        {
                            workflowStatus = WorkflowStatus.DELIVERED;
                            isSuccessWorkflow = "Y";
                        }

                        try
                        {
                            result = ServiceInterface.DoActionWorkflow(isSuccessWorkflow, item.sn, Session["appCode"] as string);
                        }
                        catch (Exception)
                        {
                            // A workflow failure exits before saving, so even the is_finish flag
                            // is not stored.
                            return RedirectToAction(actionName: "InternalError", controllerName: "Error");
                        }

                        if (result == "1")
                        {

                            // Kemudian masukan data ke dalam tabel workflow t_trx_license, update id_wf_status
                            var trxLicense = db.t_trx_license.Where(a => a.id_trx_license == item.id_trx_license).FirstOrDefault();
                            trxLicense.id_wf_status = workflowStatus;
                            trxLicense.updated_by = User.Identity.Name;
                            trxLicense.updated_date = DateTime.Now;

                            // save file
                            HttpPostedFileBase file = Request.Files["upload_scan_file"];
                            if (file != null)
                            {
                                fileName = file.FileName;
                                // Rewinds the upload stream, then reads exactly ContentLength
                                // bytes into the row's data column.
                                file.InputStream.Position = 0;
                                using (var binaryReader = new BinaryReader(file.InputStream))
                                {
                                    db.t_trx_license_upload.Add(new t_trx_license_upload()
                                    {
                                        id_trx_license_upload = Guid.NewGuid(),
                                        id_trx_license = item.id_trx_license,
                                        doc_file_name = fileName,
                                        doc_file_extension = null,
                                        doc_file_data = binaryReader.ReadBytes(file.ContentLength),
                                        doc_file_size = null,
                                        is_active = true,
                                        created_by = User.Identity.Name,
                                        created_date = DateTime.Now,
                                        updated_by = User.Identity.Name,
                                        updated_date = DateTime.Now
                                    });
                                }
                                fileName = null;
                            }

                            // insert t_trx_license_notes
                            db.t_trx_license_notes.Add(new t_trx_license_notes()
                            {
                                id_trx_lic_notes = Guid.NewGuid().ToString().ToUpper(),
                                id_trx_license = item.id_trx_license,
                                wf_sn = item.sn,
                                notes = null,
                                is_draft = false,
                                is_active = true,
                                created_by = User.Identity.Name,
                                created_date = DateTime.Now,
                                updated_by = User.Identity.Name,
                                updated_date = DateTime.Now
                            });
                        }
                        result = "";
                    }

                    // Email
                    var filterCreatedBy = model.SpSelectExamReportsViewModel.GroupBy(a => a.created_by).Select(a => a.FirstOrDefault().Email).ToList();
                    foreach (var emailAddress in filterCreatedBy)
                    {
                        var link = Url.Action("GetExamReportPDF", "Reports", new { id_group_exam = model.id_group_exam }, Request.Url.Scheme).ToString();
                        // Emails go out before the save below, so they are sent even if that save
                        // then fails.
                        MstEmailDAL.PrintExamToOrganisasi(emailAddress, link);
                    }
                    // End Email

                    try
                    {
                        // One save commits the group flag, statuses, uploads and notes together; a
                        // failure answers with 404.
                        await db.SaveChangesAsync();
                        return RedirectToAction(actionName: "Index", controllerName: "Home");
                    }
                    catch (Exception)
                    {
                        return HttpNotFound();
                    }
                }
            }

            var currentData = await SpSelectExamReportsDAL.GetDataPrintExamUsingSpByIdLicense(model.id_group_exam);
            // Replaces the posted model with the stored data, so the redisplayed view shows
            // database values, not what the user sent.
            model = currentData;
            return View(model);
        }

    }
}

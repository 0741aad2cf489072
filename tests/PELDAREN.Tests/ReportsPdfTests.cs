/*
 * Produces PDF reports and checks the files they leave: exam reports written into a temporary
 * folder that Dispose removes, the QR code PNG from ReportsController, and the delivery-code PDF
 * written under the faked site's root. PageCount checks the %PDF header and then opens the file
 * with PdfSharp to count its pages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Mvc;
using PELDAREN.DAL;
using PELDAREN.Models;
using PELDAREN.Web.Controllers;
using PdfSharp.Pdf.IO;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using Xunit;

namespace PELDAREN.Tests
{
    // The PDF reports: the exam report through ReportsPdf, the delivery-code report through ReportsController.
    public class ReportsPdfTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test has its own folder, which
        /// Dispose deletes with everything in it.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "peldaren-reports-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        static int PageCount(string path)
        {
            // The first four bytes must be "%PDF", so a file that isn't a PDF fails here rather
            // than inside PdfReader.
            Assert.Equal("%PDF", new string(File.ReadAllBytes(path).Take(4).Select(b => (char)b).ToArray()));
            using (var document = PdfReader.Open(path, PdfDocumentOpenMode.Import))
                return document.PageCount;
        }

        [Fact]
        public void ExamReportRunsOverAsManyPagesAsItsRowsNeed()
        {
            string one = Path.Combine(dir, "one.pdf"), many = Path.Combine(dir, "many.pdf");
            var row = new SpSelectExamReportsViewModel { fullname = "Candidate", org_name = "Flying School", sop_name = "PPL",
                exam_date_string = "05/03/2024", place_exam = "Jakarta", attandance_number = "A-001", is_pass_value = "Passed" };

            // GetExamReport returns a task; Wait() makes sure the file is complete before its
            // pages are counted.
            ReportsPdf.GetExamReport(new List<SpSelectExamReportsViewModel> { row }, one).Wait();
            // Sixty copies of the same row overflow one page and fit on two.
            ReportsPdf.GetExamReport(Enumerable.Repeat(row, 60).ToList(), many).Wait();

            Assert.Equal(1, PageCount(one));
            Assert.Equal(2, PageCount(many));
        }

        [Fact]
        public void BarcodeImageIsThePngOfTheQrCode()
        {
            // The QR code of "APPL-1" comes back as a file stream result.
            var result = Assert.IsType<FileStreamResult>(new ReportsController().ViewBarcodeImage("APPL-1"));

            var png = new System.Drawing.Bitmap(result.FileStream);
            // Four-pixel modules with a quiet zone of four: a version 1 code is (21 + 8) * 4 pixels wide, dark at the
            // top-left corner of its finder pattern and light in the quiet zone.
            Assert.Equal(new object[] { "image/png", 116, 116 }, new object[] { result.ContentType, png.Width, png.Height });
            // The quiet zone covers pixels 0 to 15, so (1,1) is white (R 255); the finder pattern
            // starts at pixel 16, so (17,17) is black (R 0).
            Assert.Equal(new[] { 255, 0 }, new[] { (int)png.GetPixel(1, 1).R, (int)png.GetPixel(17, 17).R });
        }

        [Fact]
        public async Task DeliveryCodeReportOfAnIssuedLicenceCarriesItsQrCode()
        {
            string licence = Guid.NewGuid().ToString().ToUpper();
            using (var db = new DbEntities())
            {
                db.t_trx_license.Add(new t_trx_license { id_trx_license = licence, id_license_type = "LC02", id_sop_type = "WL03", reg_no = "REG-" + licence,
                    id_wf_status = "WFS05", is_active = true, created_date = DateTime.Now });
                db.SaveChanges();
            }
            // The print step issues the licence (its number and delivery code).
            MstLicenseSequenceNumberDAL.GetGenerateLicenseNumber(licence);
            // The fake controller runs as the user "officer"; its faked server root is the folder
            // the report is written to.
            var controller = WebRequestFakes.Controller<ReportsController>("officer");
            string site = controller.Http().server.root;
            try
            {
                var result = await controller.GetPDFReport(licence);

                Assert.Equal("http://127.0.0.1:8080/Reports/" + licence + ".pdf", Assert.IsType<RedirectResult>(result).Url);
                string pdf = Path.Combine(site, "Reports", licence + ".pdf");
                Assert.Equal(1, PageCount(pdf));
                // "/Subtype/Image" in the raw PDF shows that an image, the QR code, is embedded in
                // it.
                Assert.Contains("/Subtype/Image", File.ReadAllText(pdf));
                // The QR code's PNG is kept beside the PDF; more than 100 bytes means it isn't
                // empty.
                Assert.True(new FileInfo(Path.Combine(site, "Reports", licence + ".png")).Length > 100);
            }
            finally
            {
                // The whole site folder is removed even when an assertion fails.
                Directory.Delete(site, true);
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PdfSharp.Pdf.IO;
using PELDAREN.Helpers;
using PELDAREN.ViewModels;
using Xunit;

namespace PELDAREN.Tests
{
    // ReportsController doesn't compile yet; the PDFs it serves are written here through ReportsPdf.
    public class ReportsPdfTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "peldaren-reports-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        static int PageCount(string path)
        {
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

            ReportsPdf.GetExamReport(new List<SpSelectExamReportsViewModel> { row }, one).Wait();
            ReportsPdf.GetExamReport(Enumerable.Repeat(row, 60).ToList(), many).Wait();

            Assert.Equal(1, PageCount(one));
            Assert.Equal(2, PageCount(many));
        }

        [Fact]
        public void DeliveryCodeCarriesTheQrCodeImage()
        {
            Directory.CreateDirectory(dir);
            string png = Path.Combine(dir, "code.png"), pdf = Path.Combine(dir, "code.pdf");
            // A 1x1 black PNG stands for the QR code image.
            File.WriteAllBytes(png, Convert.FromBase64String(
                "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGNgAAAAAgABSK+kcQAAAABJRU5ErkJggg=="));

            ReportsPdf.DeliveriCode(new List<SpGetTrxLicenseForPrintDeliveryCodeViewModel>
            {
                new SpGetTrxLicenseForPrintDeliveryCodeViewModel { reg_no = "REG-1", applicant_name = "Applicant", delivery_code = "DC-123" }
            }, pdf, png).Wait();

            Assert.Equal(1, PageCount(pdf));
            Assert.Contains("/Subtype/Image", File.ReadAllText(pdf));
        }
    }
}

/*
 * Builds PDF reports with PDFsharp on pool threads and saves each one to the given path. The
 * delivery-code report gives every row its own portrait A4 page with a QR image at the top right.
 * The exam report is a landscape table: AddExamReportPage starts each page with the title and
 * headers, DrawRow fits the cells into fixed-width columns, and the loop opens a new page when a
 * row would pass the bottom margin.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Snippets.Font;
using PELDAREN.ViewModels;

namespace PELDAREN.Helpers
{
    /// <summary>
    /// Writes the PDF reports that ReportsController serves from ~/Reports.
    /// </summary>
    public static class ReportsPdf
    {
        private const double Margin = 40;
        /// <summary>
        /// Vertical step between table rows; the delivery-code lines use one and a half times this.
        /// </summary>
        private const double LineHeight = 16;

        /// <summary>
        /// Runs once, before any member is used, so the resolver is set before the first XFont is
        /// created.
        /// </summary>
        static ReportsPdf()
        {
            // No system fonts are looked up: every face comes from the fonts PDFsharp ships.
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new FailsafeFontResolver();
        }

        /// <summary>
        /// The delivery code of a licence: the licence data of each row and the QR code image of
        /// its delivery code.
        /// </summary>
        public static Task DeliveriCode(List<SpGetTrxLicenseForPrintDeliveryCodeViewModel> model, string pdfPath, string qrCodePath)
        {
            return Task.Run(() =>
            {
                PdfDocument document = new PdfDocument();
                document.Info.Title = "Delivery Code";
                XFont titleFont = new XFont("Arial", 16, XFontStyleEx.Bold);
                XFont font = new XFont("Arial", 11);

                foreach (SpGetTrxLicenseForPrintDeliveryCodeViewModel item in model)
                {
                    PdfPage page = document.AddPage();
                    page.Size = PageSize.A4;
                    using (XGraphics gfx = XGraphics.FromPdfPage(page))
                    {
                        gfx.DrawString("Delivery Code", titleFont, XBrushes.Black, Margin, Margin + 16);
                        // The same image file is read again for every page.
                        using (XImage qrCode = XImage.FromFile(qrCodePath))
                        {
                            // Sharp modules, so the code stays readable when scaled.
                            qrCode.Interpolate = false;
                            // On A4, which is 595 pt wide, the 120-pt square starts at x = 435 and
                            // ends at the right margin.
                            gfx.DrawImage(qrCode, page.Width.Point - Margin - 120, Margin, 120, 120);
                        }

                        double y = Margin + 60;
                        string[,] lines =
                        {
                            { "Registration No", item.reg_no },
                            { "Applicant", item.applicant_name },
                            { "Organization", item.org_name },
                            { "License", item.license_name },
                            { "SOP", item.sop_name },
                            { "Delivery Code", item.delivery_code }
                        };
                        // Rows step 24 pt, so the six lines sit at y = 100, 124, 148, 172, 196 and
                        // 220.
                        for (int i = 0; i < lines.GetLength(0); i++, y += LineHeight * 1.5)
                        {
                            gfx.DrawString(lines[i, 0], font, XBrushes.Black, Margin, y);
                            // Values start 110 pt after the labels; a null value prints as a bare
                            // colon.
                            gfx.DrawString(": " + lines[i, 1], font, XBrushes.Black, Margin + 110, y);
                        }
                    }
                }
                Save(document, pdfPath);
            });
        }

        /// <summary>
        /// The exam report of a group: one table row per candidate, over as many pages as needed.
        /// </summary>
        public static Task GetExamReport(List<SpSelectExamReportsViewModel> model, string pdfPath)
        {
            return Task.Run(() =>
            {
                PdfDocument document = new PdfDocument();
                document.Info.Title = "Exam Report";
                XFont font = new XFont("Arial", 9);
                double y;

                XGraphics gfx = AddExamReportPage(document, out y);
                for (int row = 0; row < model.Count; row++, y += LineHeight)
                {
                    // Checked before each row is drawn. On a page 595 pt high the limit is 555,
                    // and rows at 86, 102 and so on fit 30 to a page.
                    if (y > gfx.PageSize.Height - Margin)
                    {
                        // The finished page's graphics is disposed before the next page gets its
                        // own.
                        gfx.Dispose();
                        gfx = AddExamReportPage(document, out y);
                    }
                    SpSelectExamReportsViewModel item = model[row];
                    // The number is the list position plus one, so it keeps counting across pages.
                    DrawRow(gfx, font, new[] { (row + 1).ToString(), item.fullname, item.org_name, item.sop_name, item.job_name,
                        item.exam_date_string, item.place_exam, item.attandance_number, item.is_pass_value }, y);
                }
                gfx.Dispose();
                Save(document, pdfPath);
            });
        }

        private static readonly string[] ExamReportHeaders = { "No", "Name", "Organization", "SOP", "Job", "Exam Date", "Place", "Attendance No", "Result" };
        /// <summary>
        /// Widths in points, matched by index to the headers and read by DrawRow for each cell, so
        /// a row holds at most nine cells; together they take 765 pt.
        /// </summary>
        private static readonly double[] ExamReportWidths = { 25, 130, 130, 110, 90, 65, 90, 80, 45 };

        /// <summary>A landscape page with the title and the column headers; y is where rows start.</summary>
        private static XGraphics AddExamReportPage(PdfDocument document, out double y)
        {
            PdfPage page = document.AddPage();
            page.Size = PageSize.A4;
            page.Orientation = PageOrientation.Landscape;
            XGraphics gfx = XGraphics.FromPdfPage(page);
            gfx.DrawString("Exam Report", new XFont("Arial", 14, XFontStyleEx.Bold), XBrushes.Black, Margin, Margin);
            DrawRow(gfx, new XFont("Arial", 9, XFontStyleEx.Bold), ExamReportHeaders, Margin + 30);
            // The first row goes one line below the headers: 40 + 30 + 16 = 86.
            y = Margin + 30 + LineHeight;
            return gfx;
        }

        private static void DrawRow(XGraphics gfx, XFont font, string[] cells, double y)
        {
            double x = Margin;
            // x moves right by each column's width, so the columns start at 40, 65, 195, 325, 435,
            // 525, 590, 680 and 760.
            for (int i = 0; i < cells.Length; x += ExamReportWidths[i], i++)
            {
                string text = cells[i] ?? string.Empty;
                // Cut what does not fit the column.
                while (text.Length > 0 && gfx.MeasureString(text, font).Width > ExamReportWidths[i] - 4)
                    text = text.Substring(0, text.Length - 1);
                // Text is drawn at the column's left edge; the 4 pt the cut leaves free keeps it
                // off the next column.
                gfx.DrawString(text, font, XBrushes.Black, x, y);
            }
        }

        private static void Save(PdfDocument document, string pdfPath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(pdfPath));
            document.Save(pdfPath);
        }
    }
}

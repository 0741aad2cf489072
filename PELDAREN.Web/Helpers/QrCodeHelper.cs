/*
 * Renders text as a QR code and writes it to a PNG file on a pool thread, so callers await the
 * write. Error correction is level H, the highest, and each module is 5 pixels wide inside a
 * two-module white border.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using Gma.QrCodeNet.Encoding;
using Gma.QrCodeNet.Encoding.Windows.Render;

namespace PELDAREN.Helpers
{
    public static class QrCodeHelper
    {
        /// <summary>
        /// Writes the QR code of the text as a black-on-white PNG file.
        /// </summary>
        public static Task SaveBQrCodeImage(string text, string pngPath)
        {
            return Task.Run(() =>
            {
                QrEncoder qrEncoder = new QrEncoder(ErrorCorrectionLevel.H);
                QrCode qrCode;
                qrEncoder.TryEncode(text, out qrCode);

                GraphicsRenderer renderer = new GraphicsRenderer(new FixedModuleSize(5, QuietZoneModules.Two), Brushes.Black, Brushes.White);
                Directory.CreateDirectory(Path.GetDirectoryName(pngPath));
                // FileMode.Create overwrites any file already at the path.
                using (FileStream stream = new FileStream(pngPath, FileMode.Create))
                    renderer.WriteToStream(qrCode.Matrix, ImageFormat.Png, stream);
            });
        }
    }
}

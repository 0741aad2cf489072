// Stand-in for Gma.QrCodeNet.Encoding.Windows.Render.GraphicsRenderer: draws a QR code's modules with
// System.Drawing (dark modules with one brush on a background of the other) and writes the image to a stream.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    /// <summary>
    /// Paints a square bitmap light and then paints each dark module over it, then saves it to the
    /// stream; 21 modules, quiet zone Four and module size 5 give 145 pixels.
    /// </summary>
    public class GraphicsRenderer
    {
        private readonly FixedModuleSize _size;
        private readonly Brush _darkBrush;
        private readonly Brush _lightBrush;

        public GraphicsRenderer(FixedModuleSize fixedModuleSize, Brush darkBrush, Brush lightBrush)
        {
            _size = fixedModuleSize;
            _darkBrush = darkBrush;
            _lightBrush = lightBrush;
        }

        public void WriteToStream(BitMatrix matrix, ImageFormat imageFormat, Stream stream)
        {
            int module = _size.ModuleSize, quietZone = (int)_size.QuietZoneModules;
            int pixels = (matrix.Width + 2 * quietZone) * module;
            using (var bitmap = new Bitmap(pixels, pixels))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.FillRectangle(_lightBrush, 0, 0, pixels, pixels);
                    for (int y = 0; y < matrix.Width; y++)
                        for (int x = 0; x < matrix.Width; x++)
                            if (matrix[x, y])
                                graphics.FillRectangle(_darkBrush, (x + quietZone) * module, (y + quietZone) * module, module, module);
                }
                bitmap.Save(stream, imageFormat);
            }
        }
    }
}

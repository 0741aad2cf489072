// Stand-in for Gma.QrCodeNet.Encoding.QrEncoder: encodes text as a QR code at the chosen error correction level.
// The encoding is done by the QRCoder package.
using System;
using QRCoder;

namespace Gma.QrCodeNet.Encoding
{
    public class QrEncoder
    {
        // QRCoder puts a quiet zone of this many modules on each side; GraphicsRenderer draws its own.
        private const int QRCoderQuietZone = 4;

        private readonly ErrorCorrectionLevel _level;

        public QrEncoder(ErrorCorrectionLevel errorCorrectionLevel)
        {
            _level = errorCorrectionLevel;
        }

        // False, with a QrCode of no modules, when the text can't be encoded (null, or too long for a QR code).
        public bool TryEncode(string content, out QrCode qrCode)
        {
            qrCode = new QrCode();
            if (content == null)
                return false;
            QRCodeData data;
            try
            {
                var level = (QRCodeGenerator.ECCLevel)Enum.Parse(typeof(QRCodeGenerator.ECCLevel), _level.ToString());
                using (var generator = new QRCodeGenerator())
                    data = generator.CreateQrCode(content, level);
            }
            catch (QRCoder.Exceptions.DataTooLongException)
            {
                return false;
            }
            var matrix = new BitMatrix(data.ModuleMatrix.Count - 2 * QRCoderQuietZone);
            for (int y = 0; y < matrix.Width; y++)
                for (int x = 0; x < matrix.Width; x++)
                    matrix[x, y] = data.ModuleMatrix[y + QRCoderQuietZone][x + QRCoderQuietZone];
            qrCode = new QrCode(matrix);
            return true;
        }
    }
}

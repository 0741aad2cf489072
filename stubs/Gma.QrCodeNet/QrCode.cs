// Stand-in for Gma.QrCodeNet.Encoding.QrCode: an encoded QR code; a new one holds no modules.
namespace Gma.QrCodeNet.Encoding
{
    public class QrCode
    {
        public QrCode()
        {
            Matrix = new BitMatrix(0);
        }

        internal QrCode(BitMatrix matrix)
        {
            Matrix = matrix;
        }

        public BitMatrix Matrix { get; private set; }
    }
}

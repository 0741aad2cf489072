// Stand-in for Gma.QrCodeNet.Encoding.ErrorCorrectionLevel: how much of a QR code may be lost and still be read
// (L about 7%, M 15%, Q 25%, H 30%).
namespace Gma.QrCodeNet.Encoding
{
    public enum ErrorCorrectionLevel
    {
        L,
        M,
        Q,
        H
    }
}

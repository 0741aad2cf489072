// Stand-in for Gma.QrCodeNet.Encoding.BitMatrix: the square of modules of a QR code, true for a dark module,
// without the quiet zone around it.
namespace Gma.QrCodeNet.Encoding
{
    public class BitMatrix
    {
        private readonly bool[,] _modules;

        public BitMatrix(int width)
        {
            _modules = new bool[width, width];
        }

        public int Width
        {
            get { return _modules.GetLength(0); }
        }

        public bool this[int x, int y]
        {
            get { return _modules[x, y]; }
            set { _modules[x, y] = value; }
        }
    }
}

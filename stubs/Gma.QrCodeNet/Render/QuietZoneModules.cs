// Stand-in for Gma.QrCodeNet.Encoding.Windows.Render.QuietZoneModules: the width, in modules, of the light border
// around a drawn QR code.
namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    public enum QuietZoneModules
    {
        Zero = 0,
        Two = 2,
        Four = 4
    }
}

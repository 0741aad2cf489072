// Stand-in for Gma.QrCodeNet.Encoding.Windows.Render.FixedModuleSize: every module is drawn as a square of
// moduleSize pixels, with a quiet zone of the given width around the code.
namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    public class FixedModuleSize
    {
        public FixedModuleSize(int moduleSize, QuietZoneModules quietZoneModules)
        {
            ModuleSize = moduleSize;
            QuietZoneModules = quietZoneModules;
        }

        public int ModuleSize { get; private set; }

        public QuietZoneModules QuietZoneModules { get; private set; }
    }
}

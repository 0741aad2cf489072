using System.Web.Hosting;

namespace PELDAREN.Helpers
{
    public static class DbFunctionHelper
    {
        /// <summary>
        /// Writes the QR code of the address to ~/Reports/{name}.png, beside the other report files.
        /// </summary>
        public static void Export_QrCode(string text, string name)
        {
            QrCodeHelper.SaveBQrCodeImage(text, HostingEnvironment.MapPath("~/Reports/" + name + ".png")).Wait();
        }
    }
}

using System.Configuration;

namespace PELDAREN.Helpers
{
    /// <summary>
    /// Application settings, read from appSettings of Web.config.
    /// </summary>
    public sealed class Settings
    {
        public static readonly Settings Default = new Settings();

        /// <summary>Password given to a user created by an administrator; changed at first login.</summary>
        public static string AppDefaultPasswordUser
        {
            get { return ConfigurationManager.AppSettings["AppDefaultPasswordUser"]; }
        }

        /// <summary>Address a new applicant's QR code points to; "[idapp]" stands for the applicant id.</summary>
        public string RegisterQRURL
        {
            get { return ConfigurationManager.AppSettings["RegisterQRURL"]; }
        }
    }
}

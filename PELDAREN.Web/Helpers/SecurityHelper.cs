using System;
using System.Text;
using System.Web.Security;

namespace PELDAREN.Helpers
{
    public static class SecurityHelper
    {
        private const string Purpose = "PELDAREN.SecurityHelper";

        /// <summary>
        /// Reads back a string protected with the site's machine key (base64 text); null or empty
        /// text stays as it is.
        /// </summary>
        public static string DecryptString(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText))
                return cipherText;
            byte[] plain = MachineKey.Unprotect(Convert.FromBase64String(cipherText), Purpose);
            return Encoding.UTF8.GetString(plain);
        }
    }
}

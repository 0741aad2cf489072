// Stand-in for BotDetect.Web.UI.Mvc.MvcCaptcha (BotDetect captcha, not served here): a captcha named by its id.
// Each time it is shown (Html.Captcha) a new random code is kept in the Session under that id; CaptchaHandler draws
// it as an image and CaptchaValidationAttribute checks the typed code against it.
using System.Security.Cryptography;
using System.Web;

namespace BotDetect.Web.UI.Mvc
{
    public class MvcCaptcha
    {
        // No 0/O, 1/I/L: letters that are easily mistaken for each other.
        private const string Letters = "ABCDEFGHJKMNPQRSTUVWXYZ23456789";
        private const int CodeLength = 5;

        public MvcCaptcha(string captchaId)
        {
            CaptchaId = captchaId;
        }

        public string CaptchaId { get; private set; }

        internal static string SessionKey(string captchaId)
        {
            return "BotDetect.Captcha." + captchaId;
        }

        internal static string NewCode(HttpSessionStateBase session, string captchaId)
        {
            var bytes = new byte[CodeLength];
            using (var random = RandomNumberGenerator.Create())
                random.GetBytes(bytes);
            var code = new char[CodeLength];
            for (int i = 0; i < CodeLength; i++)
                code[i] = Letters[bytes[i] % Letters.Length];
            session[SessionKey(captchaId)] = new string(code);
            return new string(code);
        }
    }
}

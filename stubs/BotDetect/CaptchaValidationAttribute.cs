// Stand-in for BotDetect.Web.UI.Mvc.CaptchaValidationAttribute: before the action runs, compares the code posted in
// the input field with the one the captcha keeps in the Session (case does not matter). A wrong or missing code
// adds the error message to ModelState under the input field's name. A code is checked only once: it is removed.
using System;
using System.Web.Mvc;

namespace BotDetect.Web.UI.Mvc
{
    public class CaptchaValidationAttribute : ActionFilterAttribute
    {
        private readonly string _inputFieldName;
        private readonly string _captchaId;
        private readonly string _errorMessage;

        public CaptchaValidationAttribute(string inputFieldName, string captchaId, string errorMessage)
        {
            _inputFieldName = inputFieldName;
            _captchaId = captchaId;
            _errorMessage = errorMessage;
        }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var session = filterContext.HttpContext.Session;
            var key = MvcCaptcha.SessionKey(_captchaId);
            var code = session[key] as string;
            session.Remove(key);
            var typed = filterContext.HttpContext.Request.Form[_inputFieldName];
            if (code == null || !string.Equals(code, typed, StringComparison.OrdinalIgnoreCase))
                filterContext.Controller.ViewData.ModelState.AddModelError(_inputFieldName, _errorMessage);
        }
    }
}

// Stand-in for the BotDetect captcha's view helper: Html.Captcha(captcha) keeps a new code for the captcha in the
// Session and writes the <img> that shows it (served by CaptchaHandler at ~/BotDetectCaptcha.axd). The text box for
// the typed code is the view's own.
using System;
using System.Web.Mvc;

namespace BotDetect.Web.UI.Mvc
{
    public static class CaptchaHtmlHelper
    {
        public static MvcHtmlString Captcha(this HtmlHelper helper, MvcCaptcha captcha)
        {
            MvcCaptcha.NewCode(helper.ViewContext.HttpContext.Session, captcha.CaptchaId);
            var url = new UrlHelper(helper.ViewContext.RequestContext).Content("~/BotDetectCaptcha.axd")
                + "?c=" + Uri.EscapeDataString(captcha.CaptchaId) + "&t=" + DateTime.UtcNow.Ticks;
            var img = new TagBuilder("img");
            img.GenerateId(captcha.CaptchaId + "_CaptchaImage");
            img.MergeAttribute("src", url);
            img.MergeAttribute("alt", "CAPTCHA code");
            return MvcHtmlString.Create(img.ToString(TagRenderMode.SelfClosing));
        }
    }
}

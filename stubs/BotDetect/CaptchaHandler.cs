// Stand-in for BotDetect.Web.CaptchaHandler: serves ~/BotDetectCaptcha.axd?c=<captcha id> (registered in Web.config
// system.web/httpHandlers) as a PNG of the code the Session keeps for that captcha, drawn with some noise; where
// the Session has none (it expired), a new code is kept first. One image is drawn at a time: libgdiplus' text drawing
// crashes the server when several request threads draw at once.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using System.Web.SessionState;
using BotDetect.Web.UI.Mvc;

namespace BotDetect.Web
{
    public class CaptchaHandler : IHttpHandler, IRequiresSessionState
    {
        private const int Width = 180, Height = 50;
        private static readonly object Drawing = new object();

        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            var captchaId = context.Request.QueryString["c"];
            if (string.IsNullOrEmpty(captchaId))
            {
                context.Response.StatusCode = 404;
                return;
            }
            var session = new HttpSessionStateWrapper(context.Session);
            var code = session[MvcCaptcha.SessionKey(captchaId)] as string ?? MvcCaptcha.NewCode(session, captchaId);

            var random = new Random();
            lock (Drawing)
            {
                using (var bitmap = new Bitmap(Width, Height))
                using (var graphics = Graphics.FromImage(bitmap))
                using (var font = new Font(FontFamily.GenericSansSerif, 24, FontStyle.Bold, GraphicsUnit.Pixel))
                using (var png = new MemoryStream())
                {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    graphics.Clear(Color.White);
                    for (int i = 0; i < code.Length; i++)
                    {
                        var state = graphics.Save();
                        graphics.TranslateTransform(12 + i * 32, 10 + random.Next(8));
                        graphics.RotateTransform(random.Next(-20, 21));
                        graphics.DrawString(code[i].ToString(), font, Brushes.DarkSlateBlue, 0, 0);
                        graphics.Restore(state);
                    }
                    using (var pen = new Pen(Color.SlateGray, 1))
                        for (int i = 0; i < 6; i++)
                            graphics.DrawLine(pen, random.Next(Width), random.Next(Height), random.Next(Width), random.Next(Height));
                    bitmap.Save(png, ImageFormat.Png);
                    context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                    context.Response.ContentType = "image/png";
                    png.WriteTo(context.Response.OutputStream);
                }
            }
        }
    }
}

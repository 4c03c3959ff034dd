/*
 * Streams the captcha picture for the guid in the query string. It looks up a CaptchaImage in the
 * application cache and writes it as a JPEG. If nothing is cached under that key, it writes a
 * plain 50x50 gray GIF instead. Both image paths end with status 200.
 */
namespace Telerik.Web.UI.SpamProtection.Captcha
{
    using System.Web;
    using System.Drawing;
    using System.Drawing.Imaging;
    using Telerik.Cms.Web.UI.SpamProtection.Captcha;
    
    public class CaptchaImageHandler : IHttpHandler
    {
        #region IHttpHandler Members

        public void ProcessRequest(HttpContext context)
        {
            HttpApplication app = context.ApplicationInstance;

            string guid = app.Request.QueryString["guid"];
            CaptchaImage ci = null;
            // An empty guid skips everything below, so this method writes no body and sets no
            // status for it.
            if (guid != string.Empty)
            {
                try
                {
                    // Any exception from the lookup or the cast gives a 404. For example, a value
                    // of another type cached under this key fails the cast.
                    ci = (CaptchaImage)HttpRuntime.Cache.Get(guid);
                }
                catch
                {
                    app.Response.StatusCode = 404;
                    context.ApplicationInstance.CompleteRequest();
                    return;
                }

                // A key that is not cached, or whose entry has expired, gets the gray placeholder
                // rather than an error.
                if (ci == null)
                {
                    using (Bitmap bitmapError = new Bitmap(50, 50))
                    {
                        using (Graphics g = Graphics.FromImage(bitmapError))
                        {
                            GraphicsUnit pixel = GraphicsUnit.Pixel;
                            g.FillRectangle(Brushes.Gray, bitmapError.GetBounds(ref pixel));
                        }

                        bitmapError.Save(app.Context.Response.OutputStream, ImageFormat.Gif);
                    }

                    app.Response.ContentType = "image/gif";
                }
                else
                {
                    // The rendered bitmap is disposed once it has been written to the output
                    // stream.
                    using (Bitmap bitmap = ci.RenderImage())
                    {
                        bitmap.Save(app.Context.Response.OutputStream, ImageFormat.Jpeg);
                    }

                    app.Response.ContentType = "image/jpeg";
                }
                app.Response.StatusCode = 200;
                context.ApplicationInstance.CompleteRequest();
            }
        }

        public bool IsReusable
        {
            get { return true; }
        }

        #endregion

    }
}

/*
 * Drives SpamProtector through real GET and POST requests in WebHost. Form builds a page with the
 * protector "sp", configured by a delegate, plus a Send button, and after a postback appends
 * [valid] or [invalid] from Page.IsValid; Submit posts the button and the CAPTCHA and hidden text
 * boxes against a previous Response. The CAPTCHA tests read the answer straight from
 * HttpRuntime.Cache under the guid that ImageGuid pulls from the image URL, and remove entries to
 * act out expiry. The last test requests the image handler directly.
 */
namespace Cms.Web.UI.Tests
{
    using System;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Telerik.Cms.Web.UI.SpamProtection.Captcha;
    using Telerik.Web.UI.SpamProtection;
    using Xunit;

    /// <summary>
    /// SpamProtector on a page with a submit button, driven through real postbacks.
    /// </summary>
    public class SpamProtectionTests
    {
        /// <summary>
        /// A page with the configured SpamProtector "sp" and a submit button; after a postback it
        /// writes [valid] or [invalid].
        /// </summary>
        private static TestPage Form(Action<SpamProtector> configure)
        {
            return new TestPage(p =>
            {
                SpamProtector protector = new SpamProtector { ID = "sp" };
                // configure runs on a fresh protector for each request, so the GET and its
                // postbacks see the same settings.
                configure(protector);
                p.Form.Controls.Add(protector);
                p.Form.Controls.Add(new Button { ID = "send", Text = "Send" });
                // The result is written at PreRender of a postback, after validation, so IsValid
                // holds the verdict of this request.
                p.PreRendered += (s, e) =>
                {
                    if (p.IsPostBack)
                    {
                        p.Form.Controls.Add(new LiteralControl(p.IsValid ? "[valid]" : "[invalid]"));
                    }
                };
            });
        }

        private static Response Submit(Action<SpamProtector> configure, Response previous, string captcha = "", string hidden = "")
        {
            NameValueCollection fields = new NameValueCollection();
            // Posting the button's name makes ASP.NET treat the postback as a click on Send; both
            // box fields default to empty.
            fields["send"] = "Send";
            fields["sp$CaptchaTextBox"] = captcha;
            fields["sp$HiddenTextBox"] = hidden;
            return WebHost.Post(Form(configure), previous, fields);
        }

        private static string ImageGuid(Response response)
        {
            // The guid is 36 lowercase hex digits and dashes, the form Guid.ToString() writes.
            Match match = Regex.Match(response.Html, "CaptchaImage\\.axd\\?guid=([0-9a-f-]{36})");
            Assert.True(match.Success, response.Html);
            return match.Groups[1].Value;
        }

        private static void Captcha(SpamProtector sp)
        {
            sp.EnableCaptcha = true;
        }

        [Fact]
        public void CaptchaAcceptsTheRightAnswerOnce()
        {
            WebHost.Test(() =>
            {
                Response first = WebHost.Get(Form(Captcha));
                Assert.Matches("<label [^>]*for=\"sp_CaptchaTextBox\"[^>]*>Type the code shown</label>", first.Html);
                string guid = ImageGuid(first);
                // The cached CaptchaImage holds the expected text, so the test can answer without
                // reading the picture.
                CaptchaImage image = (CaptchaImage)HttpRuntime.Cache[guid];

                // The answer is sent in lower case and still accepted; afterwards the cache entry
                // is gone and the page shows a new guid, so one image cannot be answered twice.
                Response second = Submit(Captcha, first, image.Text.ToLowerInvariant());
                Assert.Contains("[valid]", second.Html);
                Assert.Null(HttpRuntime.Cache[guid]);
                Assert.NotEqual(guid, ImageGuid(second));
            });
        }

        [Fact]
        public void CaptchaRefusesAWrongAnswerAndAnExpiredImage()
        {
            WebHost.Test(() =>
            {
                Response first = WebHost.Get(Form(Captcha));
                Response wrong = Submit(Captcha, first, "?");
                Assert.Contains("CAPTCHA invalid input", wrong.Html);
                Assert.Contains("[invalid]", wrong.Html);

                // The image shown after the failure has left the cache, as when MaxTimeout passed.
                string guid = ImageGuid(wrong);
                string text = ((CaptchaImage)HttpRuntime.Cache[guid]).Text;
                // With the entry gone, even the correct text is rejected as an expired session.
                HttpRuntime.Cache.Remove(guid);
                Response expired = Submit(Captcha, wrong, text);
                Assert.Contains("CAPTCHA session expired", expired.Html);
                Assert.Contains("[invalid]", expired.Html);
            });
        }

        [Fact]
        public void HiddenTextBoxRefusesAFilledBox()
        {
            WebHost.Test(() =>
            {
                Action<SpamProtector> honeypot = sp =>
                {
                    sp.EnableAutoDiscovery = true;
                    sp.EnableHiddenTextBox = true;
                };
                Response first = WebHost.Get(Form(honeypot));
                // An empty hidden box passes; any text in it fails validation.
                Assert.Contains("[valid]", Submit(honeypot, first).Html);
                Response filled = Submit(honeypot, first, hidden: "spam");
                Assert.Contains("Hidden textbox filled", filled.Html);
                Assert.Contains("[invalid]", filled.Html);
            });
        }

        [Fact]
        public void MinimumSubmissionTimeCountsFromTheFirstRender()
        {
            WebHost.Test(() =>
            {
                Action<SpamProtector> timed = sp =>
                {
                    sp.EnableAutoDiscovery = true;
                    sp.EnableMinTimeout = true;
                    // With MinTimeout at 1, an immediate post fails and one made after sleeping
                    // 1100 ms passes.
                    sp.MinTimeout = 1;
                };
                Response first = WebHost.Get(Form(timed));
                Response fast = Submit(timed, first);
                Assert.Contains("Submission too fast.", fast.Html);
                Assert.Contains("[invalid]", fast.Html);

                // The failed postback keeps the first render time, so a second later it passes.
                Thread.Sleep(1100);
                Assert.Contains("[valid]", Submit(timed, fast).Html);
            });
        }

        [Fact]
        public void CaptchaImageHandlerServesCachedImagesOnly()
        {
            WebHost.Test(() =>
            {
                Response page = WebHost.Get(Form(sp =>
                {
                    sp.EnableCaptcha = true;
                    sp.CaptchaImageWidth = 120;
                    sp.CaptchaImageHeight = 40;
                }));
                // The image handler returns the cached CAPTCHA as a JPEG at the configured 120 by
                // 40 pixels.
                Response jpeg = WebHost.Serve("/CaptchaImage.axd?guid=" + ImageGuid(page));
                Assert.StartsWith("image/jpeg", jpeg.ContentType);
                using (Bitmap bitmap = new Bitmap(new MemoryStream(jpeg.Body)))
                {
                    Assert.Equal(new Size(120, 40), bitmap.Size);
                }

                string unknown = Guid.NewGuid().ToString();
                // A guid with no cached image still gets an answer: a GIF, checked by its "GIF8"
                // signature.
                Response gif = WebHost.Serve("/CaptchaImage.axd?guid=" + unknown);
                Assert.StartsWith("image/gif", gif.ContentType);
                Assert.Equal("GIF8", Encoding.ASCII.GetString(gif.Body, 0, 4));

                // After a BotTrap.axd request with that guid, the CAPTCHA handler answers 404 for
                // it instead of the GIF.
                WebHost.Serve("/BotTrap.axd?guid=" + unknown);
                Assert.Equal(404, WebHost.Serve("/CaptchaImage.axd?guid=" + unknown).StatusCode);
            });
        }
    }
}

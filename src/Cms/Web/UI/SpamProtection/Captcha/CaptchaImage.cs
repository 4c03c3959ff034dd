// PLACEHOLDER
namespace Telerik.Cms.Web.UI.SpamProtection.Captcha
{
    using System;
    using System.Drawing;

    public class CaptchaImage
    {
        public enum PossibleChars { Placeholder }
        public enum Fonts { Placeholder }
        public enum FontWarpFactor { None, Low }
        public enum BackgroundNoiseLevel { None, Low }
        public enum LineNoiseLevel { None }
        public string UniqueId { get { throw new NotImplementedException(); } }
        public int Height { get; set; }
        public int Width { get; set; }
        public int TextLength { get; set; }
        public PossibleChars TextChars { get; set; }
        public Fonts Font { get; set; }
        public FontWarpFactor FontWarp { get; set; }
        public BackgroundNoiseLevel BackgroundNoise { get; set; }
        public LineNoiseLevel LineNoise { get; set; }
        public string ImageAlternativeText { get; set; }
        public string ImageCssClass { get; set; }
        public Bitmap RenderImage() { throw new NotImplementedException(); }
    }
}

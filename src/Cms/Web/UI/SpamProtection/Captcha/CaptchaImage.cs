namespace Telerik.Cms.Web.UI.SpamProtection.Captcha
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Drawing.Text;
    using System.Security.Cryptography;

    /// <summary>
    /// One CAPTCHA challenge: a random text and the settings of the picture that shows it. Each
    /// instance has its own id, under which it is cached for the image handler and the check of
    /// the answer.
    /// </summary>
    public class CaptchaImage
    {
        #region Nested types

        /// <summary>
        /// Characters used to render CAPTCHA text. A character will be picked randomly from the
        /// chosen set.
        /// </summary>
        public enum PossibleChars
        {
            /// <summary>Upper-case letters and digits, without the easily confused O, I, 0 and 1.</summary>
            LettersAndNumbers,

            /// <summary>Upper-case letters without O and I.</summary>
            Letters,

            /// <summary>The digits 0 to 9.</summary>
            Numbers
        }

        /// <summary>
        /// Font family used to render CAPTCHA text.
        /// </summary>
        public enum Fonts
        {
            /// <summary>A randomly chosen installed font family for each character.</summary>
            Random,

            /// <summary>The generic sans-serif family.</summary>
            SansSerif,

            /// <summary>The generic serif family.</summary>
            Serif,

            /// <summary>The generic monospace family.</summary>
            Monospace
        }

        /// <summary>
        /// Amount of random font warping used on the CAPTCHA text.
        /// </summary>
        public enum FontWarpFactor
        {
            /// <summary>No warping.</summary>
            None,

            /// <summary>Slight warping.</summary>
            Low,

            /// <summary>Medium warping.</summary>
            Medium,

            /// <summary>Strong warping.</summary>
            High,

            /// <summary>Very strong warping.</summary>
            Extreme
        }

        /// <summary>
        /// Amount of background noise generated in the CAPTCHA image.
        /// </summary>
        public enum BackgroundNoiseLevel
        {
            /// <summary>No noise.</summary>
            None,

            /// <summary>Little noise.</summary>
            Low,

            /// <summary>Medium noise.</summary>
            Medium,

            /// <summary>Much noise.</summary>
            High,

            /// <summary>Very much noise.</summary>
            Extreme
        }

        /// <summary>
        /// Amount of lines drawn across the CAPTCHA image.
        /// </summary>
        public enum LineNoiseLevel
        {
            /// <summary>No lines.</summary>
            None,

            /// <summary>One line.</summary>
            Low,

            /// <summary>Two lines.</summary>
            Medium,

            /// <summary>Three lines.</summary>
            High,

            /// <summary>Five lines.</summary>
            Extreme
        }

        #endregion

        #region Fields

        private const string LetterSet = "ABCDEFGHJKLMNPQRSTUVWXYZ";
        private const string SafeDigitSet = "23456789";
        private const string DigitSet = "0123456789";

        private static readonly Random random = new Random();
        private static readonly RandomNumberGenerator textRandom = RandomNumberGenerator.Create();

        private readonly string uniqueId;
        private string text;
        private int width;
        private int height;
        private int textLength;
        private PossibleChars textChars;
        private Fonts font;
        private FontWarpFactor fontWarp;
        private BackgroundNoiseLevel backgroundNoise;
        private LineNoiseLevel lineNoise;
        private string imageAlternativeText;
        private string imageCssClass;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CaptchaImage"/> class with a new unique id
        /// and a new random text.
        /// </summary>
        public CaptchaImage()
        {
            this.uniqueId = Guid.NewGuid().ToString();
            this.width = 180;
            this.height = 50;
            this.textLength = 5;
            this.textChars = PossibleChars.LettersAndNumbers;
            this.font = Fonts.Random;
            this.fontWarp = FontWarpFactor.Low;
            this.backgroundNoise = BackgroundNoiseLevel.Low;
            this.lineNoise = LineNoiseLevel.None;
            this.imageAlternativeText = string.Empty;
            this.imageCssClass = string.Empty;
            this.GenerateText();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the id of this challenge: the cache key and the guid query value of CaptchaImage.axd.
        /// </summary>
        public string UniqueId
        {
            get { return this.uniqueId; }
        }

        /// <summary>
        /// Gets the random text the image shows, which is the right answer.
        /// </summary>
        public string Text
        {
            get { return this.text; }
        }

        /// <summary>
        /// Gets or sets the width of the image in pixels.
        /// </summary>
        public int Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        /// <summary>
        /// Gets or sets the height of the image in pixels.
        /// </summary>
        public int Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        /// <summary>
        /// Gets or sets the number of characters of the text. Setting it makes a new text.
        /// </summary>
        public int TextLength
        {
            get { return this.textLength; }
            set
            {
                this.textLength = value;
                this.GenerateText();
            }
        }

        /// <summary>
        /// Gets or sets the set of characters the text is picked from. Setting it makes a new text.
        /// </summary>
        public PossibleChars TextChars
        {
            get { return this.textChars; }
            set
            {
                this.textChars = value;
                this.GenerateText();
            }
        }

        /// <summary>
        /// Gets or sets the font family of the text.
        /// </summary>
        public Fonts Font
        {
            get { return this.font; }
            set { this.font = value; }
        }

        /// <summary>
        /// Gets or sets the amount of random font warping.
        /// </summary>
        public FontWarpFactor FontWarp
        {
            get { return this.fontWarp; }
            set { this.fontWarp = value; }
        }

        /// <summary>
        /// Gets or sets the amount of background noise.
        /// </summary>
        public BackgroundNoiseLevel BackgroundNoise
        {
            get { return this.backgroundNoise; }
            set { this.backgroundNoise = value; }
        }

        /// <summary>
        /// Gets or sets the amount of lines drawn across the image.
        /// </summary>
        public LineNoiseLevel LineNoise
        {
            get { return this.lineNoise; }
            set { this.lineNoise = value; }
        }

        /// <summary>
        /// Gets or sets the alternative text of the image element.
        /// </summary>
        public string ImageAlternativeText
        {
            get { return this.imageAlternativeText; }
            set { this.imageAlternativeText = value; }
        }

        /// <summary>
        /// Gets or sets the CSS class of the image element.
        /// </summary>
        public string ImageCssClass
        {
            get { return this.imageCssClass; }
            set { this.imageCssClass = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Draws the text over background noise, warped and crossed by lines, on a new
        /// Width x Height bitmap. The caller disposes it.
        /// </summary>
        public Bitmap RenderImage()
        {
            Bitmap bitmap = new Bitmap(this.width, this.height, PixelFormat.Format24bppRgb);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                Rectangle bounds = new Rectangle(0, 0, this.width, this.height);
                graphics.FillRectangle(Brushes.White, bounds);

                lock (CaptchaImage.random)
                {
                    this.DrawBackgroundNoise(graphics, bounds);
                    this.DrawText(graphics, bounds);
                    this.DrawLineNoise(graphics, bounds);
                }
            }
            return bitmap;
        }

        private void GenerateText()
        {
            string chars;
            switch (this.textChars)
            {
                case PossibleChars.Letters:
                    chars = CaptchaImage.LetterSet;
                    break;
                case PossibleChars.Numbers:
                    chars = CaptchaImage.DigitSet;
                    break;
                default:
                    chars = CaptchaImage.LetterSet + CaptchaImage.SafeDigitSet;
                    break;
            }

            int length = Math.Max(this.textLength, 0);
            byte[] bytes = new byte[length * 4];
            lock (CaptchaImage.textRandom)
            {
                CaptchaImage.textRandom.GetBytes(bytes);
            }

            char[] result = new char[length];
            for (int i = 0; i < length; i++)
            {
                uint value = BitConverter.ToUInt32(bytes, i * 4);
                result[i] = chars[(int)(value % (uint)chars.Length)];
            }
            this.text = new string(result);
        }

        private void DrawBackgroundNoise(Graphics graphics, Rectangle bounds)
        {
            int divisor;
            switch (this.backgroundNoise)
            {
                case BackgroundNoiseLevel.Low:
                    divisor = 120;
                    break;
                case BackgroundNoiseLevel.Medium:
                    divisor = 60;
                    break;
                case BackgroundNoiseLevel.High:
                    divisor = 30;
                    break;
                case BackgroundNoiseLevel.Extreme:
                    divisor = 15;
                    break;
                default:
                    return;
            }

            int count = bounds.Width * bounds.Height / divisor;
            int maxSize = Math.Max(2, bounds.Height / 12);
            using (Brush brush = new SolidBrush(Color.FromArgb(160, 160, 160)))
            {
                for (int i = 0; i < count; i++)
                {
                    int size = CaptchaImage.random.Next(1, maxSize + 1);
                    graphics.FillEllipse(brush, CaptchaImage.random.Next(bounds.Width), CaptchaImage.random.Next(bounds.Height), size, size);
                }
            }
        }

        private void DrawText(Graphics graphics, Rectangle bounds)
        {
            if (this.text.Length == 0)
            {
                return;
            }

            FontFamily[] families = this.font == Fonts.Random ? CaptchaImage.GetUsableFamilies() : null;
            float cellWidth = (float)bounds.Width / this.text.Length;
            float emSize = Math.Min(bounds.Height * 0.8f, cellWidth * 1.2f);

            using (StringFormat format = new StringFormat())
            using (Brush brush = new SolidBrush(Color.FromArgb(40, 40, 60)))
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;

                for (int i = 0; i < this.text.Length; i++)
                {
                    RectangleF cell = new RectangleF(bounds.X + i * cellWidth, bounds.Y, cellWidth, bounds.Height);
                    FontFamily family = this.GetFamily(families);
                    FontStyle style = family.IsStyleAvailable(FontStyle.Bold) ? FontStyle.Bold : FontStyle.Regular;

                    using (GraphicsPath path = new GraphicsPath())
                    {
                        path.AddString(this.text[i].ToString(), family, (int)style, emSize, cell, format);
                        using (GraphicsPath warped = this.Warp(path, cell))
                        {
                            graphics.FillPath(brush, warped);
                        }
                    }
                }
            }
        }

        private FontFamily GetFamily(FontFamily[] families)
        {
            switch (this.font)
            {
                case Fonts.Serif:
                    return FontFamily.GenericSerif;
                case Fonts.Monospace:
                    return FontFamily.GenericMonospace;
                case Fonts.SansSerif:
                    return FontFamily.GenericSansSerif;
                default:
                    if (families == null || families.Length == 0)
                    {
                        return FontFamily.GenericSansSerif;
                    }
                    return families[CaptchaImage.random.Next(families.Length)];
            }
        }

        private static FontFamily[] GetUsableFamilies()
        {
            using (InstalledFontCollection installed = new InstalledFontCollection())
            {
                return Array.FindAll(installed.Families, f => f.IsStyleAvailable(FontStyle.Regular) || f.IsStyleAvailable(FontStyle.Bold));
            }
        }

        /// <summary>
        /// Maps the path from its cell onto a quadrilateral whose corners are moved at random, by
        /// up to a share of the cell height that grows with FontWarp.
        /// </summary>
        private GraphicsPath Warp(GraphicsPath path, RectangleF cell)
        {
            float share;
            switch (this.fontWarp)
            {
                case FontWarpFactor.Low:
                    share = 1f / 6;
                    break;
                case FontWarpFactor.Medium:
                    share = 1f / 5;
                    break;
                case FontWarpFactor.High:
                    share = 1f / 4;
                    break;
                case FontWarpFactor.Extreme:
                    share = 1f / 3;
                    break;
                default:
                    share = 0;
                    break;
            }

            if (share == 0 || path.PointCount == 0)
            {
                return (GraphicsPath)path.Clone();
            }

            float range = cell.Height * share;
            PointF topLeft = this.Jitter(cell.Left, cell.Top, range);
            PointF topRight = this.Jitter(cell.Right, cell.Top, range);
            PointF bottomLeft = this.Jitter(cell.Left, cell.Bottom, range);
            PointF bottomRight = this.Jitter(cell.Right, cell.Bottom, range);

            PointF[] points = path.PathPoints;
            for (int i = 0; i < points.Length; i++)
            {
                float u = (points[i].X - cell.Left) / cell.Width;
                float v = (points[i].Y - cell.Top) / cell.Height;
                points[i] = new PointF(
                    (1 - u) * (1 - v) * topLeft.X + u * (1 - v) * topRight.X + (1 - u) * v * bottomLeft.X + u * v * bottomRight.X,
                    (1 - u) * (1 - v) * topLeft.Y + u * (1 - v) * topRight.Y + (1 - u) * v * bottomLeft.Y + u * v * bottomRight.Y);
            }
            return new GraphicsPath(points, path.PathTypes, path.FillMode);
        }

        private PointF Jitter(float x, float y, float range)
        {
            return new PointF(
                x + (float)(CaptchaImage.random.NextDouble() * 2 - 1) * range,
                y + (float)(CaptchaImage.random.NextDouble() * 2 - 1) * range);
        }

        private void DrawLineNoise(Graphics graphics, Rectangle bounds)
        {
            int count;
            switch (this.lineNoise)
            {
                case LineNoiseLevel.Low:
                    count = 1;
                    break;
                case LineNoiseLevel.Medium:
                    count = 2;
                    break;
                case LineNoiseLevel.High:
                    count = 3;
                    break;
                case LineNoiseLevel.Extreme:
                    count = 5;
                    break;
                default:
                    return;
            }

            using (Pen pen = new Pen(Color.FromArgb(40, 40, 60), Math.Max(1f, bounds.Height / 25f)))
            {
                for (int i = 0; i < count; i++)
                {
                    PointF start = new PointF(bounds.Left, CaptchaImage.random.Next(bounds.Height));
                    PointF control1 = new PointF(bounds.Width / 3f, CaptchaImage.random.Next(bounds.Height));
                    PointF control2 = new PointF(bounds.Width * 2 / 3f, CaptchaImage.random.Next(bounds.Height));
                    PointF end = new PointF(bounds.Right, CaptchaImage.random.Next(bounds.Height));
                    graphics.DrawBezier(pen, start, control1, control2, end);
                }
            }
        }

        #endregion
    }
}

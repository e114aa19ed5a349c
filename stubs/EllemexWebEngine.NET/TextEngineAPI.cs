// Stand-in for EllemexWebEngine.NET.TextEngineAPI, the maker's native text engine: it measures and
// paints styled text (font, size, style, body/outline/shadow colours and gradients, alignment)
// into a caller's 32-bit bitmap, here with System.Drawing. Shadow blur is not applied.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;

namespace EllemexWebEngine.NET
{
    public static class TextEngineAPI
    {
        private const int GradientFillMode = 1;

        private class TextEngine
        {
            public string[] FontNames;
            public double Scale = 1;
            public uint FontSize = 12;
            public string FontName = "Arial";
            public int FontStyle;
            public uint Color;
            public uint OutlineColor;
            public double OutlineThickness;
            public uint ShadowColor;
            public double ShadowX;
            public double ShadowY;
            public double ShadowBlur;
            public int Alignment = -1;
            public long PositionX;
            public long PositionY;
            public int BodyFillMode;
            public uint BodyGradientColor;
            public double BodyGradientAngle;
            public int OutlineFillMode;
            public uint OutlineGradientColor;
            public double OutlineGradientAngle;
            public int ShadowFillMode;
            public uint ShadowGradientColor;
            public double ShadowGradientAngle;
        }

        private static readonly Dictionary<IntPtr, TextEngine> engines = new Dictionary<IntPtr, TextEngine>();
        private static long nextHandle;

        public static IntPtr TE_OpenTextEngine()
        {
            lock (engines)
            {
                var handle = new IntPtr(++nextHandle);
                engines[handle] = new TextEngine();
                return handle;
            }
        }

        public static void TE_CloseTextEngine(IntPtr engine)
        {
            lock (engines)
            {
                engines.Remove(engine);
            }
        }

        /// <summary>
        /// Number of font families installed on this machine.
        /// </summary>
        public static ulong TE_GetFontFamilySize(IntPtr engine)
        {
            var state = Get(engine);
            if (state.FontNames == null)
            {
                using (var fonts = new InstalledFontCollection())
                {
                    state.FontNames = Array.ConvertAll(fonts.Families, family => family.Name);
                }
            }
            return (ulong)state.FontNames.Length;
        }

        /// <summary>
        /// A copy of the family name in unmanaged memory; TE_FreeString releases it.
        /// </summary>
        public static IntPtr TE_GetFontNameByIndex(IntPtr engine, ulong index)
        {
            var state = Get(engine);
            TE_GetFontFamilySize(engine);
            if (index >= (ulong)state.FontNames.Length)
            {
                return IntPtr.Zero;
            }
            return Marshal.StringToHGlobalAuto(state.FontNames[index]);
        }

        public static void TE_FreeString(IntPtr engine, IntPtr text)
        {
            if (text != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(text);
            }
        }

        public static void TE_MatrixScale(IntPtr engine, double scale)
        {
            Get(engine).Scale = scale;
        }

        public static void TE_SetFontSize(IntPtr engine, uint size)
        {
            Get(engine).FontSize = size;
        }

        /// <summary>
        /// style: 1 bold, 2 italic, 4 underline, 8 strikeout, combined.
        /// </summary>
        public static void TE_SetFontAndStyle(IntPtr engine, string fontName, int style)
        {
            var state = Get(engine);
            state.FontName = string.IsNullOrEmpty(fontName) ? "Arial" : fontName;
            state.FontStyle = style;
        }

        /// <summary>
        /// Colours are Win32 COLORREF values (0x00BBGGRR).
        /// </summary>
        public static void TE_SetColor(IntPtr engine, uint color)
        {
            Get(engine).Color = color;
        }

        public static void TE_SetOutline(IntPtr engine, uint color, double thickness)
        {
            var state = Get(engine);
            state.OutlineColor = color;
            state.OutlineThickness = thickness;
        }

        public static void TE_SetShadow(IntPtr engine, uint color, double offsetX, double offsetY, double blur)
        {
            var state = Get(engine);
            state.ShadowColor = color;
            state.ShadowX = offsetX;
            state.ShadowY = offsetY;
            state.ShadowBlur = blur;
        }

        /// <summary>
        /// -1 none (left), 0 left, 1 centre, 2 right.
        /// </summary>
        public static void TE_SetAlignment(IntPtr engine, int alignment)
        {
            Get(engine).Alignment = alignment;
        }

        public static void TE_SetPosition(IntPtr engine, long x, long y)
        {
            var state = Get(engine);
            state.PositionX = x;
            state.PositionY = y;
        }

        /// <summary>
        /// Fill modes: 0 solid colour, 1 gradient from the colour to the gradient colour.
        /// </summary>
        public static void TE_SetBodyFillMode(IntPtr engine, int mode)
        {
            Get(engine).BodyFillMode = mode;
        }

        public static void TE_SetBodyGradient(IntPtr engine, uint color, double angle)
        {
            var state = Get(engine);
            state.BodyGradientColor = color;
            state.BodyGradientAngle = angle;
        }

        public static void TE_SetOutlineFillMode(IntPtr engine, int mode)
        {
            Get(engine).OutlineFillMode = mode;
        }

        public static void TE_SetOutlineGradient(IntPtr engine, uint color, double angle)
        {
            var state = Get(engine);
            state.OutlineGradientColor = color;
            state.OutlineGradientAngle = angle;
        }

        public static void TE_SetShadowFillMode(IntPtr engine, int mode)
        {
            Get(engine).ShadowFillMode = mode;
        }

        public static void TE_SetShadowGradient(IntPtr engine, uint color, double angle)
        {
            var state = Get(engine);
            state.ShadowGradientColor = color;
            state.ShadowGradientAngle = angle;
        }

        /// <summary>
        /// The box the text takes (lines split at CR LF) inside a layout area of the given size,
        /// at the set position.
        /// </summary>
        public static void TE_GetTextRect(IntPtr engine, long width, long height, string text, out long left, out long top, out long right, out long bottom)
        {
            var state = Get(engine);
            RectangleF bounds;
            using (var path = BuildPath(state, text, out bounds))
            {
                left = state.PositionX;
                top = state.PositionY;
                right = left + Math.Min(width, (long)Math.Ceiling(bounds.Width));
                bottom = top + Math.Min(height, (long)Math.Ceiling(bounds.Height));
            }
        }

        /// <summary>
        /// Paints the text over a 32-bit ARGB bitmap of width x height pixels at pixels (stride
        /// width * 4). bottomUp: the first row in memory is the picture's bottom row.
        /// </summary>
        public static void TE_PaintText(IntPtr engine, int width, int height, IntPtr pixels, string text, bool bottomUp)
        {
            var state = Get(engine);
            int stride = width * 4;
            var buffer = new byte[stride * height];
            for (int row = 0; row < height; row++)
            {
                Marshal.Copy(pixels + SourceRow(row, height, bottomUp) * stride, buffer, row * stride, stride);
            }

            using (var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                for (int row = 0; row < height; row++)
                {
                    Marshal.Copy(buffer, row * stride, data.Scan0 + row * data.Stride, stride);
                }
                bitmap.UnlockBits(data);

                using (var graphics = Graphics.FromImage(bitmap))
                {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    RectangleF bounds;
                    using (var path = BuildPath(state, text, out bounds))
                    {
                        // The text sits inside the margins the callers leave for outline and
                        // shadow.
                        float dx = (float)(Math.Max(0, -state.ShadowX) + state.OutlineThickness / 2) - bounds.Left + state.PositionX;
                        float dy = (float)(Math.Max(0, -state.ShadowY) + state.OutlineThickness / 2) - bounds.Top + state.PositionY;
                        using (var matrix = new Matrix())
                        {
                            matrix.Translate(dx, dy);
                            path.Transform(matrix);
                        }
                        RectangleF area = path.GetBounds();

                        if (state.ShadowX != 0 || state.ShadowY != 0)
                        {
                            using (var shadow = (GraphicsPath)path.Clone())
                            using (var matrix = new Matrix())
                            using (var brush = CreateBrush(state.ShadowColor, state.ShadowFillMode, state.ShadowGradientColor, state.ShadowGradientAngle, area))
                            {
                                matrix.Translate((float)state.ShadowX, (float)state.ShadowY);
                                shadow.Transform(matrix);
                                graphics.FillPath(brush, shadow);
                            }
                        }

                        if (state.OutlineThickness > 0)
                        {
                            using (var brush = CreateBrush(state.OutlineColor, state.OutlineFillMode, state.OutlineGradientColor, state.OutlineGradientAngle, area))
                            using (var pen = new Pen(brush, (float)state.OutlineThickness) { LineJoin = LineJoin.Round })
                            {
                                graphics.DrawPath(pen, path);
                            }
                        }

                        using (var brush = CreateBrush(state.Color, state.BodyFillMode, state.BodyGradientColor, state.BodyGradientAngle, area))
                        {
                            graphics.FillPath(brush, path);
                        }
                    }
                }

                data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                for (int row = 0; row < height; row++)
                {
                    Marshal.Copy(data.Scan0 + row * data.Stride, buffer, row * stride, stride);
                }
                bitmap.UnlockBits(data);
            }

            for (int row = 0; row < height; row++)
            {
                Marshal.Copy(buffer, row * stride, pixels + SourceRow(row, height, bottomUp) * stride, stride);
            }
        }

        private static int SourceRow(int row, int height, bool bottomUp)
        {
            return bottomUp ? height - 1 - row : row;
        }

        private static TextEngine Get(IntPtr engine)
        {
            lock (engines)
            {
                TextEngine state;
                if (!engines.TryGetValue(engine, out state))
                {
                    throw new ArgumentException("Invalid text engine handle.", "engine");
                }
                return state;
            }
        }

        /// <summary>
        /// The text as one outline path, each line placed by the alignment; bounds is the box of
        /// the lines' advance widths and line heights.
        /// </summary>
        private static GraphicsPath BuildPath(TextEngine state, string text, out RectangleF bounds)
        {
            var path = new GraphicsPath();
            string[] lines = (text ?? string.Empty).Split(new[] { "\r\n" }, StringSplitOptions.None);
            float emSize = (float)(Math.Max(1u, state.FontSize) * (state.Scale > 0 ? state.Scale : 1));
            FontFamily family;
            try
            {
                family = new FontFamily(state.FontName);
            }
            catch (ArgumentException)
            {
                family = FontFamily.GenericSansSerif;
            }

            var style = (FontStyle)(state.FontStyle & 0xF);
            if (!family.IsStyleAvailable(style))
            {
                style = FontStyle.Regular;
            }

            using (family)
            using (var font = new Font(family, emSize, style, GraphicsUnit.Pixel))
            using (var measure = new Bitmap(1, 1))
            using (var graphics = Graphics.FromImage(measure))
            using (var format = (StringFormat)StringFormat.GenericTypographic.Clone())
            {
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
                float lineHeight = font.GetHeight(graphics);
                var widths = new float[lines.Length];
                float maxWidth = 0;
                for (int n = 0; n < lines.Length; n++)
                {
                    widths[n] = lines[n].Length == 0 ? 0 : graphics.MeasureString(lines[n], font, PointF.Empty, format).Width;
                    maxWidth = Math.Max(maxWidth, widths[n]);
                }

                for (int n = 0; n < lines.Length; n++)
                {
                    float x = 0;
                    if (state.Alignment == 1)
                    {
                        x = (maxWidth - widths[n]) / 2;
                    }
                    else if (state.Alignment == 2)
                    {
                        x = maxWidth - widths[n];
                    }
                    if (lines[n].Length > 0)
                    {
                        path.AddString(lines[n], family, (int)style, emSize, new PointF(x, n * lineHeight), format);
                    }
                }

                bounds = new RectangleF(0, 0, maxWidth, lineHeight * lines.Length);
            }
            return path;
        }

        private static Brush CreateBrush(uint color, int fillMode, uint gradientColor, double angle, RectangleF area)
        {
            Color start = FromColorRef(color);
            if (fillMode == GradientFillMode && area.Width > 0 && area.Height > 0)
            {
                return new LinearGradientBrush(area, start, FromColorRef(gradientColor), (float)angle);
            }
            return new SolidBrush(start);
        }

        private static Color FromColorRef(uint color)
        {
            return Color.FromArgb(255, (int)(color & 0xFF), (int)((color >> 8) & 0xFF), (int)((color >> 16) & 0xFF));
        }
    }
}

// Stand-in for the XNA Framework 3.1: a GDI+ back buffer with sprite batch, textures and fonts.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using Gdi = System.Drawing.Graphics;
using GdiRectangle = System.Drawing.Rectangle;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteEffects { None }
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
    public enum SaveStateMode { None, SaveState }

    public struct Viewport
    {
        internal Viewport(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
    }

    public class PresentationParameters
    {
        readonly GraphicsDevice device;
        internal PresentationParameters(GraphicsDevice device) { this.device = device; }
        public int BackBufferWidth => device.BackBuffer.Width;
        public int BackBufferHeight => device.BackBuffer.Height;
    }

    public class GraphicsDevice
    {
        readonly Control window;
        internal Bitmap BackBuffer;
        internal GraphicsDevice(Control window) { this.window = window; PresentationParameters = new PresentationParameters(this); Resize(); }

        // The back buffer always has the window's client size (at least 1x1).
        internal void Resize()
        {
            int w = Math.Max(1, window.ClientSize.Width), h = Math.Max(1, window.ClientSize.Height);
            if (BackBuffer != null && BackBuffer.Width == w && BackBuffer.Height == h) return;
            Bitmap old = BackBuffer;
            BackBuffer = new Bitmap(w, h, PixelFormat.Format32bppArgb);
            old?.Dispose();
        }

        public PresentationParameters PresentationParameters { get; }
        public Viewport Viewport => new Viewport(BackBuffer.Width, BackBuffer.Height);
        public void Clear(Color color) { using (Gdi g = Gdi.FromImage(BackBuffer)) g.Clear(color.ToGdi()); }
    }

    public class Texture2D
    {
        internal readonly Bitmap Bitmap;
        internal Texture2D(Bitmap bitmap) { Bitmap = bitmap; }
        public int Width => Bitmap.Width;
        public int Height => Bitmap.Height;
    }

    public class SpriteFont
    {
        static readonly Gdi measurer = Gdi.FromImage(new Bitmap(1, 1));
        internal static readonly StringFormat Format = MakeFormat();
        internal readonly Font Font;
        internal SpriteFont(Font font) { Font = font; }
        static StringFormat MakeFormat()
        {
            var f = (StringFormat)StringFormat.GenericTypographic.Clone();
            f.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            measurer.TextRenderingHint = TextRenderingHint.AntiAlias;
            return f;
        }
        /// <summary>
        /// Sizes come from GDI+ measuring a system font, so they need not match XNA, which measures
        /// from the sprite font's compiled glyphs and spacing.
        /// </summary>
        public Vector2 MeasureString(string text)
        {
            lock (measurer) { SizeF s = measurer.MeasureString(text, Font, PointF.Empty, Format); return new Vector2(s.Width, s.Height); }
        }
    }

    // Draws immediately, in call order, onto the device's back buffer; blend, sort and depth are ignored.
    public class SpriteBatch
    {
        readonly GraphicsDevice device;
        Gdi g;
        System.Drawing.Drawing2D.Matrix world;
        public SpriteBatch(GraphicsDevice graphicsDevice) { device = graphicsDevice; }

        public void Begin() { Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity); }
        /// <summary>
        /// No check is made for an open batch: a second Begin replaces the GDI+ context without
        /// disposing it, and Draw or End without Begin throws NullReferenceException. XNA throws
        /// InvalidOperationException in these cases.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
            g = Gdi.FromImage(device.BackBuffer);
            g.InterpolationMode = InterpolationMode.Bilinear;
            g.TextRenderingHint = TextRenderingHint.AntiAlias;
            world = transformMatrix.ToGdi();
        }
        public void End()
        {
            g.Dispose(); world.Dispose(); g = null;
        }

        public void Draw(Texture2D texture, Vector2 position, Color color) { DrawTexture(texture, position, null, color, 0, Vector2.Zero, 1, 1); }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color) { DrawTexture(texture, position, sourceRectangle, color, 0, Vector2.Zero, 1, 1); }
        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            DrawTexture(texture, new Vector2(destinationRectangle.X, destinationRectangle.Y), null, color, 0, Vector2.Zero,
                destinationRectangle.Width / (float)texture.Width, destinationRectangle.Height / (float)texture.Height);
        }
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            DrawTexture(texture, position, sourceRectangle, color, rotation, origin, scale, scale);
        }
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color) { DrawString(spriteFont, text, position, color, 0, Vector2.Zero, 1, SpriteEffects.None, 0); }
        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Place(position, rotation, origin, scale, scale);
            using (var brush = new SolidBrush(color.ToGdi())) g.DrawString(text, spriteFont.Font, brush, 0, 0, SpriteFont.Format);
        }

        void DrawTexture(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scaleX, float scaleY)
        {
            Rectangle s = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            Place(position, rotation, origin, scaleX, scaleY);
            ImageAttributes tint = null;
            if (color != Color.White)
            {
                tint = new ImageAttributes();
                tint.SetColorMatrix(new ColorMatrix { Matrix00 = color.R / 255f, Matrix11 = color.G / 255f, Matrix22 = color.B / 255f, Matrix33 = color.A / 255f });
            }
            g.DrawImage(texture.Bitmap, new GdiRectangle(0, 0, s.Width, s.Height), s.X, s.Y, s.Width, s.Height, GraphicsUnit.Pixel, tint);
            tint?.Dispose();
        }

        // Sets the GDI+ transform: local (-origin, scale, rotate, +position), then the batch matrix.
        void Place(Vector2 position, float rotation, Vector2 origin, float scaleX, float scaleY)
        {
            g.Transform = world;
            g.TranslateTransform(position.X, position.Y);
            g.RotateTransform(rotation * (float)(180 / Math.PI));
            g.ScaleTransform(scaleX, scaleY);
            g.TranslateTransform(-origin.X, -origin.Y);
        }
    }
}

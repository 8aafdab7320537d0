// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Graphics, drawn with System.Drawing into a back-buffer
// bitmap that the game window shows. Sprites are drawn at once, in call order, with source rectangle,
// tint (colour x pixel), scale and horizontal flip; rotation, origin and depth are not used by this
// game and are ignored, and Additive is drawn as ordinary blending.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Xml;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color
    {
        public byte R;
        public byte G;
        public byte B;
        public byte A;

        public Color(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
            A = 255;
        }

        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color DarkRed { get { return new Color(139, 0, 0); } }
        public static Color DarkGreen { get { return new Color(0, 100, 0); } }
        public static Color Brown { get { return new Color(165, 42, 42); } }

        public static bool operator ==(Color a, Color b) { return a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A; }
        public static bool operator !=(Color a, Color b) { return !(a == b); }

        internal System.Drawing.Color to_drawing()
        {
            return System.Drawing.Color.FromArgb(A, R, G, B);
        }
    }

    public enum SpriteEffects
    {
        None,
        FlipHorizontally,
    }

    public enum SpriteBlendMode
    {
        Additive,
    }

    public class GraphicsDevice
    {
        internal Bitmap back_buffer;

        internal GraphicsDevice(int width, int height)
        {
            back_buffer = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        }

        public void Clear(Color color)
        {
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(back_buffer))
            {
                g.Clear(color.to_drawing());
            }
        }
    }

    public class Texture2D : IDisposable
    {
        internal Bitmap bitmap;

        // Read from a PNG file by the ContentManager.
        internal Texture2D(string file_name)
        {
            bitmap = new Bitmap(file_name);
        }

        // Copies the real pixels of rect, row by row, into data (Color only).
        public void GetData<T>(int level, Rectangle? rect, T[] data, int startIndex, int elementCount) where T : struct
        {
            Rectangle r = rect ?? new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            for (int i = 0; i < elementCount; i++)
            {
                System.Drawing.Color p = bitmap.GetPixel(r.X + i % r.Width, r.Y + i / r.Width);
                Color c = new Color(p.R, p.G, p.B);
                c.A = p.A;
                data[startIndex + i] = (T)(object)c;
            }
        }

        public void Dispose()
        {
            bitmap.Dispose();
        }
    }

    public class SpriteFont : IDisposable
    {
        internal Font font;

        // Read from XNA's FontDescription XML (FontName, and Size taken as pixels).
        internal SpriteFont(string file_name)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file_name);
            string name = doc.SelectSingleNode("//FontName").InnerText;
            float size = float.Parse(doc.SelectSingleNode("//Size").InnerText, System.Globalization.CultureInfo.InvariantCulture);
            // XNA's font processor reads Size in points, so text here comes out smaller than XNA
            // would draw it at the same Size.
            font = new Font(name, size, GraphicsUnit.Pixel);
        }

        public void Dispose()
        {
            font.Dispose();
        }
    }

    public class SpriteBatch
    {
        private GraphicsDevice device;
        private System.Drawing.Graphics graphics;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        public void Begin()
        {
            // Calling Begin again before End replaces graphics without disposing it. XNA throws
            // InvalidOperationException for a second Begin.
            graphics = System.Drawing.Graphics.FromImage(device.back_buffer);
            graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            graphics.PixelOffsetMode = PixelOffsetMode.Half;
            graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
        }

        public void Begin(SpriteBlendMode blendMode)
        {
            // blendMode is not read. XNA's Additive adds the sprite's colour to what lies beneath,
            // so it can only brighten, while here it is alpha-blended.
            Begin();
        }

        public void End()
        {
            graphics.Dispose();
            graphics = null;
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, position, null, color);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color)
        {
            Draw(texture, position, sourceRectangle, color, 0, Vector2.Zero, new Vector2(1, 1), SpriteEffects.None, 0);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            Draw(texture, position, sourceRectangle, color, rotation, origin, new Vector2(scale, scale), effects, layerDepth);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, Vector2 scale, SpriteEffects effects, float layerDepth)
        {
            Rectangle src = sourceRectangle ?? new Rectangle(0, 0, texture.bitmap.Width, texture.bitmap.Height);
            float width = src.Width * scale.X;
            float height = src.Height * scale.Y;
            if (width <= 0 || height <= 0)
            {
                return;
            }
            float left = position.X;
            float right = position.X + width;
            if (effects == SpriteEffects.FlipHorizontally)
            {
                left = right;
                right = position.X;
            }
            PointF[] dest = { new PointF(left, position.Y), new PointF(right, position.Y), new PointF(left, position.Y + height) };

            // The tint multiplies each channel of the texture's pixels.
            ColorMatrix tint = new ColorMatrix();
            tint.Matrix00 = color.R / 255f;
            tint.Matrix11 = color.G / 255f;
            tint.Matrix22 = color.B / 255f;
            tint.Matrix33 = color.A / 255f;
            // libgdiplus applies the matrix to the whole bitmap, so only the source rectangle is given.
            using (Bitmap part = texture.bitmap.Clone(new System.Drawing.Rectangle(src.X, src.Y, src.Width, src.Height), PixelFormat.Format32bppArgb))
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(tint);
                // graphics is null before Begin and after End, so a Draw or DrawString there
                // throws NullReferenceException, where XNA throws InvalidOperationException.
                graphics.DrawImage(part, dest, new RectangleF(0, 0, src.Width, src.Height), GraphicsUnit.Pixel, attributes);
            }
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            using (SolidBrush brush = new SolidBrush(color.to_drawing()))
            {
                graphics.DrawString(text, spriteFont.font, brush, position.X, position.Y);
            }
        }
    }
}

// Stand-in for Managed DirectX Direct3D (and its Vector3): draws with System.Drawing so the game can be seen here.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Microsoft.DirectX
{
    public struct Vector3
    {
        public float X, Y, Z;
        public static readonly Vector3 Empty = new Vector3();

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
    }
}

namespace Microsoft.DirectX.Direct3D
{
    public enum Format { Unknown, A8R8G8B8, X8R8G8B8 }
    public enum Usage { None, QueryPostPixelShaderBlending }
    public enum ResourceType { Textures }
    public enum PresentInterval { Default }
    [Flags] public enum CreateFlags { SoftwareVertexProcessing = 1, HardwareVertexProcessing = 2, PureDevice = 4 }
    public enum DeviceType { Hardware, Reference }
    [Flags] public enum ClearFlags { Target = 1, ZBuffer = 2 }
    public enum Pool { Managed }
    public enum Filter { None }
    [Flags] public enum SpriteFlags { None = 0, AlphaBlend = 1 }
    public enum FontWeight { ExtraLight = 200, UltraLight = 200, Light = 300, Normal = 400, Bold = 700 }
    [Flags]
    public enum DrawTextFormat
    {
        Top = 0, Left = 0, Center = 1, VerticalCenter = 4, WordBreak = 16, SingleLine = 32
    }

    public class Manager
    {
        // This stand-in blends any texture format.
        public static bool CheckDeviceFormat(int adapter, DeviceType deviceType, Format adapterFormat, Usage usage, ResourceType resourceType, Format checkFormat)
        {
            return true;
        }

        public static Caps GetDeviceCaps(int adapter, DeviceType deviceType)
        {
            return new Caps(adapter, deviceType);
        }
    }

    // Software only: no hardware transform and lighting, no pure device, no vertex shaders.
    public struct Caps
    {
        internal Caps(int adapter, DeviceType deviceType) : this()
        {
            AdapterOrdinal = adapter;
            DeviceType = deviceType;
            VertexShaderVersion = new Version(0, 0);
        }

        public int AdapterOrdinal { get; }
        public DeviceType DeviceType { get; }
        public DeviceCaps DeviceCaps { get; }
        public Version VertexShaderVersion { get; }
    }

    public struct DeviceCaps
    {
        public bool SupportsHardwareTransformAndLight { get; }
        public bool SupportsPureDevice { get; }
    }

    public class PresentParameters
    {
        public bool Windowed { get; set; }
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public Format BackBufferFormat { get; set; }
        public PresentInterval PresentationInterval { get; set; }
    }

    public struct SurfaceDescription
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class Device : IDisposable
    {
        private readonly Control window;
        internal readonly Bitmap BackBuffer;

        /// <summary>
        /// Adapter, device type, behaviour flags and every presentation setting except the back
        /// buffer size are ignored here. Direct3D instead creates the device those arguments
        /// describe.
        /// </summary>
        public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags, params PresentParameters[] presentationParameters)
        {
            window = renderWindow;
            PresentParameters p = presentationParameters[0];
            Size size = p.BackBufferWidth == 0 || p.BackBufferHeight == 0 ? renderWindow.ClientSize : new Size(p.BackBufferWidth, p.BackBufferHeight);
            BackBuffer = new Bitmap(Math.Max(1, size.Width), Math.Max(1, size.Height), PixelFormat.Format32bppArgb);
        }

        // Runs a drawing on the back buffer; the lock keeps other threads off the bitmap meanwhile.
        internal void Draw(Action<Graphics> draw)
        {
            lock (this)
            {
                using (Graphics g = Graphics.FromImage(BackBuffer))
                {
                    g.CompositingMode = CompositingMode.SourceOver;
                    g.InterpolationMode = InterpolationMode.NearestNeighbor;
                    g.PixelOffsetMode = PixelOffsetMode.Half;
                    g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
                    draw(g);
                }
            }
        }

        // The back buffer has no alpha, so the colour is always opaque.
        public void Clear(ClearFlags flags, int color, float zdepth, int stencil)
        {
            Draw(g => g.Clear(Color.FromArgb(255, Color.FromArgb(color))));
        }

        /// <summary>
        /// BeginScene and EndScene do nothing in this stub, whereas Direct3D expects all drawing to
        /// happen between a BeginScene and its EndScene.
        /// </summary>
        public void BeginScene() { }

        public void EndScene() { }

        /// <summary>
        /// Copies the back buffer straight onto the window, and silently skips a window that has no
        /// handle yet. Direct3D presents its swap chain instead.
        /// </summary>
        public void Present()
        {
            if (window.IsDisposed || !window.IsHandleCreated)
                return;
            lock (this)
            {
                using (Graphics g = window.CreateGraphics())
                    g.DrawImageUnscaled(BackBuffer, 0, 0);
            }
        }

        public void Dispose()
        {
            BackBuffer.Dispose();
        }
    }

    public class Texture : IDisposable
    {
        internal readonly Bitmap Image;

        public Texture(Device device, Bitmap image, Usage usage, Pool pool)
        {
            Image = new Bitmap(image);
        }

        internal Texture(Bitmap image)
        {
            Image = image;
        }

        public void Dispose()
        {
            Image.Dispose();
        }
    }

    public class TextureLoader
    {
        public static Texture FromFile(Device device, string srcFile)
        {
            return FromFile(device, srcFile, 0, 0, 1, Usage.None, Format.Unknown, Pool.Managed, Filter.None, Filter.None, 0);
        }

        // Loads a copy (the file is not kept open), resized when width and height are given;
        // opaque pixels of the colour key's RGB become transparent (a key of 0 means none).
        public static Texture FromFile(Device device, string srcFile, int width, int height, int mipLevels, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
        {
            if (!File.Exists(srcFile))
                throw new FileNotFoundException("Texture file not found.", srcFile);
            Bitmap bmp;
            using (Bitmap file = new Bitmap(srcFile))
            {
                if (width == 0 || height == 0)
                {
                    width = file.Width;
                    height = file.Height;
                }
                bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.InterpolationMode = InterpolationMode.NearestNeighbor;
                    g.PixelOffsetMode = PixelOffsetMode.Half;
                    g.DrawImage(file, new Rectangle(0, 0, width, height));
                }
            }
            if (colorKey != 0)
            {
                Rectangle all = new Rectangle(0, 0, width, height);
                BitmapData data = bmp.LockBits(all, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                int[] pixels = new int[width * height];
                Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
                for (int i = 0; i < pixels.Length; i++)
                {
                    if ((pixels[i] >> 24 & 0xFF) == 0xFF && ((pixels[i] ^ colorKey) & 0xFFFFFF) == 0)
                        pixels[i] = 0;
                }
                Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
                bmp.UnlockBits(data);
            }
            return new Texture(bmp);
        }
    }

    public class Sprite : IDisposable
    {
        private readonly Device device;

        public Sprite(Device device)
        {
            this.device = device;
        }

        /// <summary>
        /// Begin and End do nothing, so each Draw2D paints at once instead of being batched until
        /// End as in Direct3D. Every draw also blends by alpha, whether or not AlphaBlend is
        /// passed.
        /// </summary>
        public void Begin(SpriteFlags flags) { }

        public void End() { }

        public void Dispose() { }

        // Draws srcRectangle (all of the texture when empty) with its top-left at position, scaled
        // to destinationSize (the source size when empty), its colours multiplied by color.
        // A cut-out or tinted source is first copied 1:1, as scaling only keeps pixels sharp
        // (no blur, no faded edges) when a whole image is drawn.
        public void Draw2D(Texture srcTexture, Rectangle srcRectangle, SizeF destinationSize, PointF position, Color color)
        {
            Bitmap image = srcTexture.Image;
            Rectangle src = srcRectangle.IsEmpty ? new Rectangle(0, 0, image.Width, image.Height) : srcRectangle;
            if (src.Width <= 0 || src.Height <= 0)
                return;
            SizeF size = destinationSize.IsEmpty ? src.Size : destinationSize;
            bool tinted = color.ToArgb() != Color.White.ToArgb();
            Bitmap part = null;
            if (tinted || src.Size != image.Size)
            {
                part = new Bitmap(src.Width, src.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(part))
                using (ImageAttributes tint = new ImageAttributes())
                {
                    if (tinted)
                        tint.SetColorMatrix(new ColorMatrix(new float[][] {
                            new float[] { color.R / 255f, 0, 0, 0, 0 },
                            new float[] { 0, color.G / 255f, 0, 0, 0 },
                            new float[] { 0, 0, color.B / 255f, 0, 0 },
                            new float[] { 0, 0, 0, color.A / 255f, 0 },
                            new float[] { 0, 0, 0, 0, 1 } }));
                    g.CompositingMode = CompositingMode.SourceCopy;
                    g.DrawImage(image, new Rectangle(Point.Empty, src.Size), src.X, src.Y, src.Width, src.Height, GraphicsUnit.Pixel, tint);
                }
                image = part;
            }
            RectangleF dest = new RectangleF(position, size);
            device.Draw(g =>
            {
                g.SetClip(dest); // a wide stretch may otherwise spill a pixel past its sides
                g.DrawImage(image, dest);
            });
            if (part != null)
                part.Dispose();
        }
    }

    public class Font : IDisposable
    {
        private readonly Device device;
        private readonly System.Drawing.Font font;

        public Font(Device device, System.Drawing.Font font)
        {
            this.device = device;
            this.font = font;
        }

        public void Dispose() { }

        // Draws text in rect: '\n' breaks lines, WordBreak wraps, the text is clipped to rect.
        public void DrawText(Sprite sprite, string text, Rectangle rect, DrawTextFormat format, Color color)
        {
            // The sprite argument is ignored and the text is drawn at once with GDI+, whose line
            // layout is not that of a Direct3D font.
            using (StringFormat sf = new StringFormat())
            using (SolidBrush brush = new SolidBrush(color))
            {
                sf.Alignment = (format & DrawTextFormat.Center) != 0 ? StringAlignment.Center : StringAlignment.Near;
                sf.LineAlignment = (format & DrawTextFormat.VerticalCenter) != 0 ? StringAlignment.Center : StringAlignment.Near;
                if ((format & DrawTextFormat.WordBreak) == 0 || (format & DrawTextFormat.SingleLine) != 0)
                    sf.FormatFlags |= StringFormatFlags.NoWrap;
                device.Draw(g => g.DrawString(text, font, brush, rect, sf));
            }
        }
    }

    public struct ColorValue
    {
        public float Red, Green, Blue, Alpha;

        public ColorValue(float r, float g, float b) : this(r, g, b, 1f) { }

        public ColorValue(float r, float g, float b, float a)
        {
            Red = r; Green = g; Blue = b; Alpha = a;
        }

        public ColorValue(int r, int g, int b) : this(r / 255f, g / 255f, b / 255f, 1f) { }

        public int ToArgb()
        {
            return Color.FromArgb(Byte(Alpha), Byte(Red), Byte(Green), Byte(Blue)).ToArgb();
        }

        private static int Byte(float v)
        {
            return (int)(Math.Max(0f, Math.Min(1f, v)) * 255f + 0.5f);
        }
    }
}

/*
 * A small set of dialog controls drawn with Direct3D sprites. Each control keeps bounds relative
 * to the dialog. Dialog.MessageProc turns a window message's lParam into a dialog-relative point.
 * It offers the message to an open combo box first, then to the other controls in the order they
 * were added, and stops at the first one that returns true. OnRender creates the sprite, the
 * optional texture and a 1x1 white texture from the framework's device on the first frame. Between
 * sprite Begin and End it draws every control, then any open combo list on top. The Draw helpers
 * shift bounds by the dialog location and create each D3D font on first use from the description
 * SetFont stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using D3DFont = Microsoft.DirectX.Direct3D.Font;
using GdiFont = System.Drawing.Font;
using Keys = System.Windows.Forms.Keys;
using WindowMessage = Microsoft.Samples.DirectX.UtilityToolkit.NativeMethods.WindowMessage;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    /// <summary>
    /// A colour that belongs to one element; Initialize changes that element's own colour.
    /// </summary>
    public class ElementColor
    {
        /// <summary>
        /// A light grey stays the colour until Initialize is called.
        /// </summary>
        internal Color Current = Color.FromArgb(240, 240, 240);

        public void Initialize(ColorValue color)
        {
            // ToArgb packs alpha and RGB into one int, and Color.FromArgb(int) unpacks it, so the
            // alpha of the ColorValue is kept.
            Current = Color.FromArgb(color.ToArgb());
        }
    }

    /// <summary>
    /// How a control draws its text: the dialog font index, the colour and the layout.
    /// </summary>
    public class Element
    {
        /// <summary>
        /// Defaults to 0, the index the Dialog constructor always fills; Dialog.DrawText also falls
        /// back to 0 for an index with no font.
        /// </summary>
        public int FontIndex;
        public ElementColor FontColor = new ElementColor();
        public DrawTextFormat textFormat;

        internal Element(DrawTextFormat format)
        {
            textFormat = format;
        }
    }

    /// <summary>
    /// Base of the dialog controls. Bounds are relative to the dialog.
    /// </summary>
    public abstract class Control
    {
        /// <summary>
        /// The key GetButton, GetStaticText and GetComboBox search by; with duplicate ids the
        /// control added first is found.
        /// </summary>
        internal int id;
        /// <summary>
        /// Set by Dialog.Add; message points are also dialog-relative, so HandleMessage compares
        /// them with bounds directly.
        /// </summary>
        internal Rectangle bounds;
        /// <summary>
        /// Dialog.SetControlMouseDown clears isPressed on every control.
        /// </summary>
        internal bool isMouseOver, isPressed;
        protected Element[] elements;

        public Element this[int index]
        {
            get { return elements[index]; }
        }

        public void OnMouseExit()
        {
            isMouseOver = false;
        }

        /// <summary>
        /// Returns true when the control took the message; point is relative to the dialog.
        /// </summary>
        internal abstract bool HandleMessage(WindowMessage msg, Point point, IntPtr wParam);

        internal abstract void Render(Dialog dialog);
    }

    public class StaticText : Control
    {
        protected string text;

        internal StaticText(string text)
        {
            this.text = text;
            elements = new Element[] { new Element(DrawTextFormat.Left | DrawTextFormat.Top) };
        }

        public void SetText(string newText)
        {
            text = newText;
        }

        internal override bool HandleMessage(WindowMessage msg, Point point, IntPtr wParam)
        {
            // Static text never takes a message, so MessageProc passes it on to later controls.
            return false;
        }

        internal override void Render(Dialog dialog)
        {
            dialog.DrawText(text, bounds, elements[0].FontIndex, elements[0].textFormat, elements[0].FontColor.Current);
        }
    }

    /// <summary>
    /// Element [0] draws the text normally, [1] while hovered or pressed.
    /// </summary>
    public class Button : StaticText
    {
        public bool IsEnabled = true;
        public event EventHandler Click;
        private Keys hotkey;
        private bool isDefault;

        internal Button(string text, Keys hotkey, bool isDefault)
            : base(text)
        {
            this.hotkey = hotkey;
            this.isDefault = isDefault;
            DrawTextFormat centered = DrawTextFormat.Center | DrawTextFormat.VerticalCenter;
            elements = new Element[] { new Element(centered), new Element(centered) };
        }

        internal override bool HandleMessage(WindowMessage msg, Point point, IntPtr wParam)
        {
            // Hover is tracked before the enabled check, so a disabled button still switches to
            // its hover element. A mouse move is never consumed here.
            if (msg == WindowMessage.MouseMove)
                isMouseOver = bounds.Contains(point);
            if (!IsEnabled)
                return false;

            switch (msg)
            {
                case WindowMessage.LeftButtonDown:
                case WindowMessage.LeftButtonDoubleClick:
                    // Only a press inside the bounds counts; returning false lets a click
                    // elsewhere reach the later controls.
                    isPressed = bounds.Contains(point);
                    return isPressed;
                case WindowMessage.LeftButtonUp:
                    // A release without a press on this button is left for other controls.
                    if (!isPressed)
                        return false;
                    isPressed = false;
                    // Releasing outside the bounds cancels the click, but the release is still
                    // consumed.
                    if (bounds.Contains(point) && Click != null)
                        Click(this, EventArgs.Empty);
                    return true;
                case WindowMessage.KeyDown:
                    // For KeyDown, wParam carries the virtual key code, which
                    // System.Windows.Forms.Keys uses as its values.
                    Keys key = (Keys)wParam.ToInt32();
                    // A default button also answers Return. Focus and hover play no part, so the
                    // first matching button in the list takes the key.
                    if (key != hotkey && !(isDefault && key == Keys.Return))
                        return false;
                    if (Click != null)
                        Click(this, EventArgs.Empty);
                    return true;
            }
            return false;
        }

        internal override void Render(Dialog dialog)
        {
            dialog.DrawBox(bounds, IsEnabled, isMouseOver, isPressed);
            // Element 1 while hovered or pressed, element 0 otherwise.
            Element element = elements[isMouseOver || isPressed ? 1 : 0];
            dialog.DrawText(text, bounds, element.FontIndex, element.textFormat, IsEnabled ? element.FontColor.Current : Color.Gray);
        }
    }

    /// <summary>
    /// A box showing the selected item; a click opens the list under it, DropHeight pixels tall,
    /// whose rows beyond that height are reached with the mouse wheel.
    /// </summary>
    public class ComboBox : Control
    {
        public event EventHandler Changed;
        internal bool isOpen;
        private List<string> texts = new List<string>();
        private List<object> data = new List<object>();
        /// <summary>
        /// selected -1 means nothing is chosen. firstRow is the item shown in the top row of the
        /// list. rowHeight stays 19 until the first Render sets it from font 0.
        /// </summary>
        private int selected = -1, hovered = -1, firstRow, dropHeight = 100, rowHeight = 19;

        public void SetDropHeight(int height)
        {
            dropHeight = height;
        }

        public void AddItem(string text, object itemData)
        {
            texts.Add(text);
            data.Add(itemData);
        }

        public void SetSelected(int index)
        {
            // An index out of range leaves the selection as it was.
            if (index >= 0 && index < texts.Count)
                selected = index;
        }

        public object GetSelectedData()
        {
            return selected < 0 ? null : data[selected];
        }

        private int VisibleRows
        {
            // For example, 100 / 19 gives 5 rows. The result is at least 1 even when dropHeight is
            // shorter than one row.
            get { return Math.Max(1, dropHeight / rowHeight); }
        }

        private Rectangle ListBounds
        {
            get { return new Rectangle(bounds.X, bounds.Bottom, bounds.Width, dropHeight); }
        }

        private int RowAt(Point point)
        {
            if (!isOpen || !ListBounds.Contains(point))
                return -1;
            // For example, with firstRow 2, a point 45 pixels below the box and rowHeight 19, the
            // row is 2 + 45/19 = 4. The strip under the last whole row and any space past the last
            // item give -1.
            int row = firstRow + (point.Y - bounds.Bottom) / rowHeight;
            return row < texts.Count && row < firstRow + VisibleRows ? row : -1;
        }

        internal override bool HandleMessage(WindowMessage msg, Point point, IntPtr wParam)
        {
            switch (msg)
            {
                case WindowMessage.MouseMove:
                    isMouseOver = bounds.Contains(point);
                    hovered = RowAt(point);
                    return false;
                case WindowMessage.LeftButtonDown:
                case WindowMessage.LeftButtonDoubleClick:
                    if (bounds.Contains(point))
                    {
                        // The click toggles the list. firstRow is set so the selected item is the
                        // top row when possible, clamped so the list does not scroll past its end.
                        // With 8 items and 5 rows, selected 6 gives min(6, 3) = 3, and selected -1
                        // gives 0.
                        isOpen = !isOpen;
                        firstRow = Math.Max(0, Math.Min(selected, texts.Count - VisibleRows));
                        return true;
                    }
                    if (!isOpen)
                        return false;
                    int row = RowAt(point);
                    // Measured before isOpen is cleared, since RowAt returns -1 once the list is
                    // closed.
                    bool inList = ListBounds.Contains(point);
                    isOpen = false;
                    if (row >= 0)
                    {
                        // Changed is raised even when the same row is chosen again.
                        selected = row;
                        if (Changed != null)
                            Changed(this, EventArgs.Empty);
                    }
                    // A click inside the list area is consumed even when it hit no row. A click
                    // elsewhere closes the list and goes on to the other controls.
                    return inList;
                case WindowMessage.MouseWheel:
                    if (!isOpen)
                        return false;
                    // The signed wheel delta is the high word of wParam. Only its sign is used, so
                    // each message scrolls one row; a positive delta moves toward the first item.
                    int delta = (short)(wParam.ToInt64() >> 16);
                    firstRow = Math.Max(0, Math.Min(firstRow - Math.Sign(delta), texts.Count - VisibleRows));
                    return true;
            }
            return false;
        }

        internal override void Render(Dialog dialog)
        {
            // RowAt runs between frames, so hit testing uses the row height from the last drawn
            // frame.
            rowHeight = dialog.FontHeight(0) + 4;
            dialog.DrawBox(bounds, true, isMouseOver || isOpen, false);
            if (selected >= 0)
                dialog.DrawText(texts[selected], Rectangle.Inflate(bounds, -5, 0), 0, DrawTextFormat.Left | DrawTextFormat.VerticalCenter | DrawTextFormat.SingleLine, Color.White);
        }

        /// <summary>
        /// Drawn after every control, so the open list covers the controls under it.
        /// </summary>
        internal void RenderList(Dialog dialog)
        {
            dialog.DrawRectangle(ListBounds, Color.FromArgb(30, 40, 60));
            for (int row = firstRow; row < texts.Count && row < firstRow + VisibleRows; row++)
            {
                Rectangle rowBounds = new Rectangle(bounds.X, bounds.Bottom + (row - firstRow) * rowHeight, bounds.Width, rowHeight);
                // The hover colour wins over the selection colour on the same row.
                if (row == hovered || row == selected)
                    dialog.DrawRectangle(rowBounds, row == hovered ? Color.FromArgb(90, 130, 200) : Color.FromArgb(60, 80, 120));
                rowBounds.Inflate(-5, 0);
                dialog.DrawText(texts[row], rowBounds, 0, DrawTextFormat.Left | DrawTextFormat.VerticalCenter | DrawTextFormat.SingleLine, Color.White);
            }
        }
    }

    /// <summary>
    /// A track with a thumb; pressing and dragging set Value between min and max.
    /// </summary>
    public class Slider : Control
    {
        public event EventHandler ValueChanged;
        public event EventHandler MouseUp;
        private int min, max;

        public int Value { get; private set; }

        internal Slider(int min, int max, int value)
        {
            this.min = min;
            this.max = max;
            // A start value outside min..max is clamped.
            Value = Math.Max(min, Math.Min(max, value));
        }

        private int ThumbWidth
        {
            // Half the track height, but at least 6 pixels wide.
            get { return Math.Max(6, bounds.Height / 2); }
        }

        private void SetValueFromPosition(int x)
        {
            int track = Math.Max(1, bounds.Width - ThumbWidth);
            // The cursor maps to the thumb's centre. For example, with X 0, width 106 and height
            // 12, the thumb is 6 wide and the track 100. With min 0 and max 10, x = 53 gives (53 -
            // 3) * 10 / 100 = 5.
            int value = min + (int)Math.Round((double)(x - bounds.X - ThumbWidth / 2) * (max - min) / track);
            value = Math.Max(min, Math.Min(max, value));
            // ValueChanged fires only when the clamped value actually changes.
            if (value == Value)
                return;
            Value = value;
            if (ValueChanged != null)
                ValueChanged(this, EventArgs.Empty);
        }

        internal override bool HandleMessage(WindowMessage msg, Point point, IntPtr wParam)
        {
            switch (msg)
            {
                case WindowMessage.LeftButtonDown:
                case WindowMessage.LeftButtonDoubleClick:
                    if (!bounds.Contains(point))
                        return false;
                    isPressed = true;
                    SetValueFromPosition(point.X);
                    return true;
                case WindowMessage.MouseMove:
                    isMouseOver = bounds.Contains(point);
                    if (isPressed)
                        SetValueFromPosition(point.X);
                    // While dragging, moves are consumed, so later controls do not see them.
                    return isPressed;
                case WindowMessage.LeftButtonUp:
                    if (!isPressed)
                        return false;
                    // MouseUp fires wherever the button is released, once the press has started on
                    // this slider.
                    isPressed = false;
                    if (MouseUp != null)
                        MouseUp(this, EventArgs.Empty);
                    return true;
            }
            return false;
        }

        internal override void Render(Dialog dialog)
        {
            dialog.DrawRectangle(new Rectangle(bounds.X, bounds.Y + bounds.Height / 2 - 2, bounds.Width, 4), Color.FromArgb(200, 40, 40, 40));
            // The inverse of SetValueFromPosition; when max equals min the thumb sits at the left
            // end.
            int x = bounds.X + (max == min ? 0 : (Value - min) * (bounds.Width - ThumbWidth) / (max - min));
            dialog.DrawBox(new Rectangle(x, bounds.Y, ThumbWidth, bounds.Height), true, isMouseOver, isPressed);
        }
    }

    /// <summary>
    /// A set of controls placed relative to the dialog's location. It can be made before the
    /// device exists: the texture, fonts and sprite are made from the framework's device when it
    /// first renders. Controls are not clipped to the dialog's size.
    /// </summary>
    public class Dialog
    {
        private Framework framework;
        /// <summary>
        /// The order in which controls are added is both their message order and their draw order.
        /// </summary>
        private List<Control> controls = new List<Control>();
        private Point location;
        private string textureFile;
        private Dictionary<int, GdiFont> fontDescriptions = new Dictionary<int, GdiFont>();
        /// <summary>
        /// D3D fonts cached by index; DrawText fills the cache on first use.
        /// </summary>
        private Dictionary<int, D3DFont> fonts = new Dictionary<int, D3DFont>();
        private Sprite sprite;
        /// <summary>
        /// white is a 1x1 texture; stretched and tinted, it draws solid rectangles.
        /// </summary>
        private Texture texture, white;

        public Dialog(Framework framework)
        {
            this.framework = framework;
            // Index 0 always has a font, which the FontHeight and DrawText fallbacks rely on.
            SetFont(0, "MS Shell Dlg", 15, FontWeight.Normal);
        }

        public void SetLocation(int x, int y)
        {
            location = new Point(x, y);
        }

        /// <summary>
        /// Controls are not clipped to the dialog, so the size changes nothing.
        /// </summary>
        public void SetSize(int width, int height)
        {
        }

        /// <summary>
        /// The texture stretched over the buttons and combo boxes. A dialog has one texture.
        /// </summary>
        public void SetTexture(int index, string file)
        {
            textureFile = file;
        }

        /// <summary>
        /// The font at an index; height is the character cell height in pixels. A face that is not
        /// installed becomes the generic sans serif one (a substitute may be a symbol font). Index 0
        /// has a default font.
        /// </summary>
        public void SetFont(int index, string faceName, int height, FontWeight weight)
        {
            // Only Bold gives a bold style; every other weight is drawn regular.
            FontStyle style = weight == FontWeight.Bold ? FontStyle.Bold : FontStyle.Regular;
            FontFamily family;
            using (GdiFont requested = new GdiFont(faceName, height, style, GraphicsUnit.Pixel))
                family = requested.Name == faceName ? requested.FontFamily : FontFamily.GenericSansSerif;
            float cellHeight = family.GetCellAscent(style) + family.GetCellDescent(style);
            // The em size is scaled so ascent plus descent equals height pixels. For example, a
            // family with em height 2048 and a cell of 2400 units at height 15 gets an em size of
            // 12.8 pixels.
            fontDescriptions[index] = new GdiFont(family, height * family.GetEmHeight(style) / cellHeight, style, GraphicsUnit.Pixel);
        }

        public Button AddButton(int id, string text, int x, int y, int width, int height)
        {
            return AddButton(id, text, x, y, width, height, Keys.None, false);
        }

        public Button AddButton(int id, string text, int x, int y, int width, int height, Keys hotkey, bool isDefault)
        {
            return Add(new Button(text, hotkey, isDefault), id, x, y, width, height);
        }

        public StaticText AddStatic(int id, string text, int x, int y, int width, int height)
        {
            return Add(new StaticText(text), id, x, y, width, height);
        }

        public ComboBox AddComboBox(int id, int x, int y, int width, int height)
        {
            return Add(new ComboBox(), id, x, y, width, height);
        }

        public Slider AddSlider(int id, int x, int y, int width, int height, int min, int max, int value, bool isDefault)
        {
            return Add(new Slider(min, max, value), id, x, y, width, height);
        }

        private T Add<T>(T control, int id, int x, int y, int width, int height) where T : Control
        {
            // Ids are not checked for uniqueness.
            control.id = id;
            control.bounds = new Rectangle(x, y, width, height);
            controls.Add(control);
            return control;
        }

        public Button GetButton(int id)
        {
            // The as cast gives null both for an unknown id and for a control of another type.
            return controls.Find(c => c.id == id) as Button;
        }

        public StaticText GetStaticText(int id)
        {
            return controls.Find(c => c.id == id) as StaticText;
        }

        public ComboBox GetComboBox(int id)
        {
            return controls.Find(c => c.id == id) as ComboBox;
        }

        /// <summary>
        /// Clears every control's pressed state, so no button stays pressed after a screen switch.
        /// </summary>
        public void SetControlMouseDown()
        {
            foreach (Control control in controls)
                control.isPressed = false;
        }

        /// <summary>
        /// Offers the message to the controls, an open combo box first. Returns true when one
        /// took it.
        /// </summary>
        public bool MessageProc(IntPtr hWnd, WindowMessage msg, IntPtr wParam, IntPtr lParam)
        {
            long position = lParam.ToInt64();
            // The low word of lParam is x and the high word is y, each read as a signed short so
            // positions left of or above the client area stay negative. Subtracting location makes
            // the point dialog-relative.
            Point point = new Point((short)(position & 0xFFFF) - location.X, (short)((position >> 16) & 0xFFFF) - location.Y);

            // An open combo box gets the message first, so its list, drawn over other controls,
            // also wins their clicks.
            Control open = controls.Find(c => c is ComboBox && ((ComboBox)c).isOpen);
            if (open != null && open.HandleMessage(msg, point, wParam))
                return true;

            foreach (Control control in controls)
            {
                // The open combo box is skipped so it is not offered the same message twice.
                if (control != open && control.HandleMessage(msg, point, wParam))
                    return true;
            }
            return false;
        }

        public void OnRender(float elapsedTime)
        {
            // The dialog may be built before the device exists, so the device resources are made
            // on the first render.
            if (sprite == null)
            {
                Device device = framework.Device;
                sprite = new Sprite(device);
                if (textureFile != null)
                    texture = TextureLoader.FromFile(device, textureFile);
                using (Bitmap pixel = new Bitmap(1, 1))
                {
                    pixel.SetPixel(0, 0, Color.White);
                    white = new Texture(device, pixel, Usage.None, Pool.Managed);
                }
            }

            // Alpha blending lets the semi-transparent tints, such as the disabled box colour,
            // blend with what is beneath.
            sprite.Begin(SpriteFlags.AlphaBlend);
            foreach (Control control in controls)
                control.Render(this);
            // A second pass, so open lists cover every control drawn in the first.
            foreach (Control control in controls)
            {
                ComboBox comboBox = control as ComboBox;
                if (comboBox != null && comboBox.isOpen)
                    comboBox.RenderList(this);
            }
            sprite.End();
        }

        private Rectangle ToScreen(Rectangle bounds)
        {
            bounds.Offset(location);
            return bounds;
        }

        /// <summary>
        /// The pixel height of the font at an index (font 0 when none is set there).
        /// </summary>
        internal int FontHeight(int index)
        {
            // GetHeight on a pixel-unit font gives pixels, rounded up to whole pixels.
            return (int)Math.Ceiling(fontDescriptions[fontDescriptions.ContainsKey(index) ? index : 0].GetHeight());
        }

        internal void DrawRectangle(Rectangle bounds, Color color)
        {
            DrawTexture(white, bounds, color);
        }

        private void DrawTexture(Texture image, Rectangle bounds, Color tint)
        {
            bounds = ToScreen(bounds);
            // An empty source rectangle draws the whole texture, stretched to the destination size
            // at the bounds' top-left corner.
            sprite.Draw2D(image, Rectangle.Empty, new SizeF(bounds.Width, bounds.Height), new PointF(bounds.X, bounds.Y), tint);
        }

        /// <summary>
        /// A button-like box: the dialog's texture (a plain rectangle without one), lighter while
        /// hovered, darker while pressed, grey when disabled.
        /// </summary>
        internal void DrawBox(Rectangle bounds, bool enabled, bool hovered, bool pressed)
        {
            Color color = texture != null ? Color.White : Color.FromArgb(70, 100, 160);
            // With no texture, a normal box at shade 205 is (56, 80, 128), a hovered one at 255 is
            // (70, 100, 160) and a pressed one at 150 is (41, 58, 94). With a texture, the white
            // base becomes a grey of the same level.
            int shade = pressed ? 150 : hovered ? 255 : 205;
            // A disabled box is a semi-transparent grey whatever its hover or press state.
            Color tint = enabled ? Color.FromArgb(color.R * shade / 255, color.G * shade / 255, color.B * shade / 255) : Color.FromArgb(160, 128, 128, 128);
            DrawTexture(texture ?? white, bounds, tint);
        }

        internal void DrawText(string text, Rectangle bounds, int fontIndex, DrawTextFormat format, Color color)
        {
            // An index with no font description falls back to font 0.
            if (!fontDescriptions.ContainsKey(fontIndex))
                fontIndex = 0;
            D3DFont font;
            if (!fonts.TryGetValue(fontIndex, out font))
                fonts[fontIndex] = font = new D3DFont(framework.Device, fontDescriptions[fontIndex]);
            font.DrawText(sprite, text, ToScreen(bounds), format, color);
        }
    }
}

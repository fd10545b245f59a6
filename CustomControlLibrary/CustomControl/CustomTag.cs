/*
 * Lays out a one-line tag: a square image on the left, a main label after it, a secondary label at
 * a set horizontal position, and optionally a grey line from the main label's bottom-right corner
 * to the control's right edge. The public properties forward to the child labels and picture box
 * and repaint only when the value changes. Resize and move handlers on the control and on both
 * labels recompute the two line endpoints, which the Paint handler reads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Printing;

namespace CustomControl
{
    public partial class CustomTag : UserControl
    {
        [DefaultValue("")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return this.label_Text.Text ; }
            set
            {
                // Assigning the same text again skips the repaint.
                if (label_Text.Text != value)
                {
                    label_Text.Text = value;

                    this.Refresh();
                }
            }
        }

        [DefaultValue("")]
        [Category("Tag")]
        [Description("在控件上显示的子文本")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string SubText
        {
            get { return this.label_SubText.Text; }
            set
            {
                if (label_SubText.Text != value)
                {
                    label_SubText.Text = value;

                    this.Refresh();
                }
            }
        }

        int _subTextPosition = 320;
        [DefaultValue(320)]
        [Category("Tag")]
        [Description("子文本所在位置")]
        public int SubTextPosition
        {
            get { return _subTextPosition; }
            set
            {
                if (value != _subTextPosition)
                {
                    _subTextPosition = value;

                    // Only X is set here; the vertical centring is done by the control's Resize
                    // handler.
                    label_SubText.Location = new Point(_subTextPosition, label_SubText.Location.Y);
                }
            }
        }

        [DefaultValue(null)]
        [Category("Tag")]
        [Description("在控件上显示的图像")]
        public Image Image
        {
            get { return pictureBox_Image.Image; }
            set
            {
                // This compares references: reassigning the same Image object does nothing, while
                // a different object with identical pixels still repaints.
                if (!ReferenceEquals(value, pictureBox_Image.Image))
                {
                    pictureBox_Image.Image = value;

                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Disposed in Dispose(bool) when disposing is true.
        /// </summary>
        private Pen _pen = new Pen(Color.FromArgb(204, 204, 204), 2);

        bool _drawLine = false;
        [DefaultValue(false)]
        [Category("Tag")]
        [Description("是否在文本后面画线")]
        public bool DrawLine
        {
            get { return _drawLine; }
            set
            {
                if (_drawLine != value)
                {
                    _drawLine = value;

                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Endpoints of the optional line in client coordinates, updated whenever the control or
        /// either label moves or resizes.
        /// </summary>
        Point _point1;
        Point _point2;

        public CustomTag()
        {
            InitializeComponent();
        }

        private void Tag_Load(object sender, EventArgs e)
        {
        }

        private void Tag_Paint(object sender, PaintEventArgs e)
        {
            if (_drawLine)
                e.Graphics.DrawLine(_pen, _point1, _point2);
        }

        /// <summary>
        /// Both labels are wired to this handler and to label_Text_Move, but the endpoints always
        /// come from label_Text. Update only paints areas already invalidated, so unlike Refresh it
        /// does not invalidate anything itself.
        /// </summary>
        private void label_Text_Resize(object sender, EventArgs e)
        {
            _point1 = new Point(label_Text.Right, label_Text.Bottom);
            _point2 = new Point(this.ClientRectangle.Right, _point1.Y);
            this.Update();
        }

        private void Tag_Resize(object sender, EventArgs e)
        {
            // The image is a square as tall as the control, and the main label starts after it
            // plus its left margin; both labels are centred vertically. With height 30, a 4-pixel
            // margin and a 17-pixel label, label_Text goes to (34, 6).
            pictureBox_Image.Location = new Point(0, 0);
            pictureBox_Image.Size = new Size(this.Height, this.Height);
            label_Text.Location = new Point(pictureBox_Image.Width + label_Text.Margin.Left, (this.ClientRectangle.Bottom - label_Text.Height) / 2);
            label_SubText.Location = new Point(_subTextPosition, (this.ClientRectangle.Bottom - label_SubText.Height) / 2);
            // For example, a label_Text right edge of 80 and bottom of 23 in a 719-wide control
            // gives a line from (80, 23) to (719, 23).
            _point1 = new Point(label_Text.Right, label_Text.Bottom);
            _point2 = new Point(this.ClientRectangle.Right, _point1.Y);
            this.Refresh();
        }

        private void label_Text_Move(object sender, EventArgs e)
        {
            _point1 = new Point(label_Text.Right, label_Text.Bottom);
            _point2 = new Point(this.ClientRectangle.Right, _point1.Y);
            this.Update();
        }
    }
}

/*
 * Draws a ring-shaped progress gauge whose filled arc grows clockwise from the top with Value's
 * share of the Minimum to Maximum range, with optional text in the centre. The setters store
 * clamped state, and Text and Value also invalidate so the Paint handler redraws from the fields.
 * The Resize handler keeps _outerR at half the smaller client side, and Paint derives both ring
 * rectangles from it and _thickness. Brushes, font and string format are built once in the
 * constructor and reused on every paint. The arc switches to the alarm brush once Value reaches
 * AlarmValue times Maximum.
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
    /// <summary>
    /// 一个圆形的进度条控件，能够自定义警戒值显示
    /// </summary>
    public partial class CircleProgressBar : UserControl
    {
        ulong _minValue = 0;
        [DefaultValue(0)]
        [Category("CircleProgressBar")]
        [Description("此 CircleProgressBar 正使用的范围的下限。")]
        public ulong Minimum
        {
            get
            {
                return _minValue;
            }
            set
            {
                if (value < 0)
                    throw new ArgumentException("指定的值小于 0");
                _minValue = value;
                // Raising the lower bound pulls a smaller current value up to it, so Value stays
                // inside the range.
                if (_value < _minValue)
                    _value = _minValue;
            }
        }

        ulong _maxValue = 100;
        [DefaultValue(100)]
        [Category("CircleProgressBar")]
        [Description("此 CircleProgressBar 正使用的范围的上限。")]
        public ulong Maximum
        {
            get
            {
                return _maxValue;
            }
            set
            {
                if (value < 0)
                    throw new ArgumentException("指定的值小于 0");
                // A maximum below the current minimum throws, and a current value above the new
                // maximum is lowered to it.
                if (value < _minValue)
                    throw new ArgumentException("指定的值小于 Minimum");
                _maxValue = value;
                if (_value > _maxValue)
                    _value = _maxValue;
            }
        }

        double _alarmValue = 0.8;
        [DefaultValue(0.8)]
        [Category("CircleProgressBar")]
        [Description("此 CircleProgressBar 正使用的范围的警戒值。")]
        public double AlarmValue
        {
            get
            {
                return _alarmValue;
            }
            set
            {
                // AlarmValue is a fraction of Maximum, not a value in the range; anything outside
                // 0 to 1 throws and keeps the old setting.
                if (value < 0)
                    throw new ArgumentException("指定的值小于 0");
                if (value > 1)
                    throw new ArgumentException("指定的值大于 1");
                _alarmValue = value;
            }
        }

        #region 颜色字段
        Color _nomalColor = Color.FromArgb(43, 145, 175);

        Color _alarmColor = Color.FromArgb(238, 0, 0);

        Color _arcBackColor = Color.FromArgb(242, 242, 242);
        #endregion

        ulong _value = 20;
        [DefaultValue(0)]
        [Category("CircleProgressBar")]
        [Description("CircleProgressBar 的当前值，在由最小和最大属性指定的范围之内。")]
        public ulong Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Out-of-range input is clamped rather than rejected: with the range 0 to 100,
                // setting 150 stores 100.
                if (value < _minValue)
                    _value = _minValue;
                else if (value > _maxValue)
                    _value = _maxValue;
                else
                    _value = value;
                this.Invalidate();
            }
        }

        string _text = "";
        [DefaultValue("")]
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return this._text; }
            set
            {
                // Null is stored as an empty string, so Paint always gets a string to draw.
                if (value != null)
                    this._text = value;
                else
                    this._text = "";
                this.Invalidate();
            }
        }

        #region Paint 过程使用的变量
        /// <summary>
        /// _outerR is recomputed by the Resize handler, and _thickness is the ring width in pixels.
        /// </summary>
        Point _center = new Point(50, 50);
        int _outerR = 50;
        int _thickness = 5;
        SolidBrush _nomalBrush;
        SolidBrush _alarmBrush;
        SolidBrush _arcBackBrush;
        SolidBrush _textBrush;
        Font _textFont;
        /// <summary>
        /// NoClip lets text wider than the circle show outside the layout rectangle instead of
        /// being cut off.
        /// </summary>
        StringFormat _textFormat = new StringFormat(StringFormatFlags.NoClip);
        #endregion

        public CircleProgressBar()
        {
            // Brushes are made once from the colour fields, so each paint only picks one.
            _nomalBrush = new SolidBrush(_nomalColor);
            _alarmBrush = new SolidBrush(_alarmColor);
            _arcBackBrush = new SolidBrush(_arcBackColor);
            _textBrush = new SolidBrush(Color.Black);
            _textFont = new Font("Arial", 14);
            _textFormat.Alignment = StringAlignment.Center;
            _textFormat.LineAlignment = StringAlignment.Center;
            InitializeComponent();
        }

        private void CircleProgressBar_Paint(object sender, PaintEventArgs e)
        {
            // A ring needs a positive inner radius. With the 5-pixel thickness, a client whose
            // smaller side is 11 or less gives _outerR of 5 or less, and then nothing is drawn,
            // not even the text.
            int innerR = _outerR - _thickness;
            if (innerR <= 0)
            {
                return;
            }

            // In GDI+, 270 degrees is the top of the circle, because angles run clockwise from the
            // positive x axis.
            int startAngle = 270;
            // Whole degrees, clockwise from the top, for Value's share of Minimum to Maximum. Value
            // 20 of 0 to 100 gives 20*360/100 = 72. Fractions are dropped, so 1 of 1000 gives 0,
            // and an empty range gives 0.
            int sweepAngle = _maxValue > _minValue ? (int)((_value - _minValue) * 360 / (_maxValue - _minValue)) : 0;
            Rectangle outer = new Rectangle(0, 0, 2 * _outerR, 2 * _outerR);
            // Offsetting the inner square by _thickness and shrinking it by 2*_thickness keeps
            // both circles centred at (_outerR, _outerR).
            Rectangle inner = new Rectangle(_thickness, _thickness, 2 * innerR, 2 * innerR);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (GraphicsPath path = new GraphicsPath())
            {
                //绘制圆边
                path.AddArc(outer, startAngle, sweepAngle);
                // The inner arc is traced backwards from the arc's end to its start, so after
                // closing, the figure is the band between the two circles over the swept angle.
                path.AddArc(inner, startAngle + sweepAngle, -sweepAngle);
                path.CloseFigure();
                SolidBrush brush = null;
                // Value is compared with AlarmValue times Maximum: with the defaults 0.8 and 100,
                // Value 79 uses the normal colour and Value 80 uses the alarm colour.
                if (_value < _alarmValue * _maxValue)
                    brush = _nomalBrush;
                else
                    brush = _alarmBrush;
                e.Graphics.FillPath(brush, path);
                //绘制mask
                path.AddEllipse(outer);
                path.CloseFigure();
                path.AddEllipse(inner);
                path.CloseFigure();

                brush = _arcBackBrush;
                e.Graphics.FillPath(brush, path);
            }

            //显示文本
            RectangleF textRect = new RectangleF(0, 0, _outerR * 2, _outerR * 2);
            e.Graphics.DrawString(_text, _textFont, _textBrush, textRect, _textFormat); 
        }

        private void CircleProgressBar_Resize(object sender, EventArgs e)
        {
            // The circle fits the smaller client side, so a 100 by 60 client gives a radius of 30.
            _outerR = this.ClientRectangle.Height < this.ClientRectangle.Width ? this.ClientRectangle.Height / 2 : this.ClientRectangle.Width / 2;
            _center.X = _center.Y = _outerR;
        }

        private void CircleProgressBar_Load(object sender, EventArgs e)
        {

        }
    }
}

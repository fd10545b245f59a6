/*
 * Draws a bordered horizontal bar whose gradient fill covers Value's share of the Minimum to
 * Maximum range. It switches from the normal gradient to the alarm gradient once Value reaches
 * AlarmValue times Maximum. Every setter that changes the range, alarm fraction or value goes
 * through ChangeBrush, and so does every resize. ChangeBrush recomputes the fill rectangle,
 * replaces the gradient brush and invalidates. Paint then only draws the border, the background
 * and, if a brush exists, the cached rectangle.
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
    /// 一个线性的进度条控件，能够自定义颜色和警戒值
    /// </summary>
    [ToolboxBitmap("C:\\1.bmp")]
    public partial class LinearProgressBar : UserControl
    {
        ulong _minValue = 0;
        [DefaultValue(0)]
        [Category("LinearProgressBar")]
        [Description("此 LinearProgressBar 正使用的范围的下限。")]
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
                // A current value below the new minimum is raised to it before the bar is
                // recomputed.
                if (_value < _minValue)
                    _value = _minValue;

                ChangeBrush();
            }
        }

        ulong _maxValue = 100;
        [DefaultValue(100)]
        [Category("LinearProgressBar")]
        [Description("此 LinearProgressBar 正使用的范围的上限。")]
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
                // Maximum cannot go below Minimum, and a current value above the new maximum is
                // lowered to it.
                if (value < _minValue)
                    throw new ArgumentException("指定的值小于 Minimum");
                _maxValue = value;
                if (_value > _maxValue)
                    _value = _maxValue;

                ChangeBrush();
            }
        }

        double _alarmValue = 0.8;
        [DefaultValue(0.8)]
        [Category("LinearProgressBar")]
        [Description("此 LinearProgressBar 正使用的范围的警戒值。")]
        public double AlarmValue
        {
            get
            {
                return _alarmValue;
            }
            set
            {
                // The alarm threshold is a fraction from 0 to 1 of Maximum; other values throw and
                // keep the old setting.
                if (value < 0)
                    throw new ArgumentException("指定的值小于 0");
                if (value > 1)
                    throw new ArgumentException("指定的值大于 1");
                _alarmValue = value;

                ChangeBrush();
            }
        }


        Color _nomalColor1 = Color.FromArgb(157, 215, 239);

        Color _nomalColor2 = Color.FromArgb(10, 113, 160);

        Color _alarmColor1 = Color.FromArgb(255, 205, 205);

        Color _alarmColor2 = Color.FromArgb(212, 0, 0);

        Color _borderColor = Color.FromArgb(204, 204, 204);

        Color _backColor = Color.White;

        int _borderWidth = 2;

        ulong _value = 10;
        [DefaultValue(0)]
        [Category("LinearProgressBar")]
        [Description("LinearProgressBar 的当前值，在由最小和最大属性指定的范围之内。")]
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
                ChangeBrush();
            }
        }

        string _text = "";
        public override string Text
        {
            get { return this._text; }
            set
            {
                // Null is stored as an empty string, and an unchanged value skips the repaint.
                if (value != _text)
                {
                    if (value != null)
                        this._text = value;
                    else
                        this._text = "";
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// _brush is owned by ChangeBrush, which disposes the previous brush before replacing it;
        /// it stays null while the bar has no width.
        /// </summary>
        SolidBrush _backBrush;
        LinearGradientBrush _brush;
        SolidBrush _textBrush;
        Pen _borderPen;
        Font _textFont;

        RectangleF _rect;

        public LinearProgressBar()
        {
            _backBrush = new SolidBrush(_backColor);
            _textBrush = new SolidBrush(Color.Black);
            _textFont = new Font("Arial", 14);
            _borderPen = new Pen(_borderColor, _borderWidth);
            // InitializeComponent sets Size before it attaches the Resize handler, so the brush is
            // built afterwards, against the final client size.
            InitializeComponent();
            ChangeBrush();
        }

        private void LinearProgressBar_Paint(object sender, PaintEventArgs e)
        {
            // The pen is centred on its rectangle, so insetting by half its width keeps the
            // 2-pixel stroke inside the client area, and the fill starts just inside the border. A
            // 140 by 25 client gives a border rectangle of (1, 1, 138, 23) and a fill of (2, 2,
            // 136, 21).
            e.Graphics.DrawRectangle(_borderPen, this.ClientRectangle.X + _borderWidth / 2, this.ClientRectangle.Y + _borderWidth / 2, this.ClientRectangle.Width - _borderWidth, this.ClientRectangle.Height - _borderWidth);
            e.Graphics.FillRectangle(_backBrush, this.ClientRectangle.X + _borderWidth, this.ClientRectangle.Y + _borderWidth, this.ClientRectangle.Width - _borderWidth * 2, this.ClientRectangle.Height - _borderWidth * 2);
            if (_brush != null)
            {
                e.Graphics.FillRectangle(_brush, _rect);
            }
        }

        private void ChangeBrush()
        {
            // The bar takes Value's share of Minimum to Maximum of the width inside the border. With
            // a 140-wide client and a 2-pixel border, Value 10 of 0 to 100 gives 10*136/100 = 13.6.
            _rect = new RectangleF(this.ClientRectangle.X + _borderWidth, this.ClientRectangle.Y + _borderWidth, (float)(_value - _minValue) * (this.ClientRectangle.Width - 2 * _borderWidth) / (_maxValue - _minValue), this.ClientRectangle.Height - 2 * _borderWidth);
            if (_brush != null)
            {
                // A new brush is built on every value, range or size change, so the old one is
                // released first.
                _brush.Dispose();
                _brush = null;
            }
            // When Value equals Minimum the width is 0, so no brush is made and Paint skips the
            // bar.
            if (_rect.Width > 0)
            {
                // The same alarm test as the ring applies. Each gradient runs from x 0 to the
                // bar's right edge (its width plus the border), so the end colour falls at the
                // bar's tip at any length. At Value 10 the bar is 13.6 wide and the gradient spans
                // 0 to 15.6.
                if (_value < _alarmValue * _maxValue)
                    _brush = new LinearGradientBrush(new PointF(0, 0), new PointF(_rect.Width + _borderWidth, 0), _nomalColor1, _nomalColor2);
                else
                    _brush = new LinearGradientBrush(new PointF(0, 0), new PointF(_rect.Width + _borderWidth, 0), _alarmColor1, _alarmColor2);
            }

            this.Invalidate();
        }

        /// <summary>
        /// The bar width depends on the client width, so a resize rebuilds the rectangle and the
        /// brush.
        /// </summary>
        private void LinearProgressBar_Resize(object sender, EventArgs e)
        {
            ChangeBrush();
        }
    }
}

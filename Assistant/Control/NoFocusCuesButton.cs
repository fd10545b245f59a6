using System;
using System.Windows.Forms;

namespace Assistant.Control
{
    /// <summary>
    /// A Button that never draws the dotted focus rectangle. With AutoChangeImageIndex (on by
    /// default) and an ImageList of two or more images, it shows image 1 while the mouse is over
    /// it and image 0 otherwise; buttons whose image shows a state turn it off.
    /// </summary>
    public class NoFocusCuesButton : Button
    {
        private bool _autoChangeImageIndex = true;

        public bool AutoChangeImageIndex
        {
            set { _autoChangeImageIndex = value; }
        }

        protected override bool ShowFocusCues
        {
            get { return false; }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            if (_autoChangeImageIndex && ImageList != null && ImageList.Images.Count > 1)
            {
                ImageIndex = 1;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (_autoChangeImageIndex && ImageList != null && ImageList.Images.Count > 1)
            {
                ImageIndex = 0;
            }
        }
    }
}

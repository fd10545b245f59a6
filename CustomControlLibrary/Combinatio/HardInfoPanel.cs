using System;
using System.Drawing;
using System.Windows.Forms;
using CustomControlLibrary.Combinatio;

namespace CustomControlLibrary.Combinatio
{
    public partial class HardInfoPanel : UserControl
    {
        public HardInfoPanel()
        {
            InitializeComponent();
        }

        private void HardInfoPanel_Resize(object sender, EventArgs e)
        {
        }

        public void AddGraphicsCard(Control value)
        {
            // A card goes below the lowest row so far: the tag or the card added before it.
            Control above = tag_GraphicsCard;
            // All child controls are scanned, so the next card goes below whichever row sits
            // lowest, whatever order they were added in.
            foreach (Control one in Controls)
            {
                if (one.Bottom > above.Bottom)
                    above = one;
            }
            Controls.Add(value);
            // The gap below that row is its bottom margin plus the card's top margin. At designer
            // sizes a first card with top margin 4 lands at y = 164 + 0 + 4 = 168.
            int y = above.Bottom + above.Margin.Bottom + value.Margin.Top;
            int x = tag_GraphicsCard.Left;
            value.Location = new Point(x, y);
            // Cards take the tag's left edge and width so they line up under it in one column.
            value.Width = tag_GraphicsCard.Width;
            // Refits the panel around the newly placed card.
            Size = GetPreferredSize(Size.Empty);
        }
    }
}

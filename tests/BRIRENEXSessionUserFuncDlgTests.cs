using System.Windows.Forms;
using BRIRENEXSessionUserFuncDlg;
using Xunit;

public class BRIRENEXSessionUserFuncDlgTests
{
    /// <summary>
    /// Searches nested controls too. A missing name makes [0] throw, so the test fails there
    /// instead of getting null.
    /// </summary>
    static Control Find(Form form, string name) => form.Controls.Find(name, true)[0];

    // The strip hands its message click to the panel, and its change-size button collapses
    // and restores the strip and the panel together.
    [Fact]
    public void StripMessageClickShowsPanelMessageView_ChangeSizeCollapsesAndRestoresBoth()
    {
        using (var panel = new BRIRENEXUserFunc())
        using (var strip = new BRIRENEXUserFuncTopMost(new[] { "C20" }) { BRIRENEXUserFunc = panel })
        {
            strip.Show();
            ((Button)Find(strip, "button_Msg")).PerformClick();
            Assert.False(strip.Visible);
            Assert.True(panel.Visible);
            Assert.True(Find(panel, "panel_Msg").Visible);

            var stripSize = strip.Size;
            var panelSize = panel.ClientSize;
            // The message click hid the strip, and PerformClick does nothing on a control that
            // cannot be selected, so the strip is shown again before each click.
            strip.Visible = true;
            ((Button)Find(strip, "button_ChangeSize")).PerformClick();
            // Integer quarter of the old width, e.g. 403 gives 100.
            Assert.Equal(stripSize.Width / 4, strip.Width);
            Assert.True(panel.ClientSize.Height < panelSize.Height);

            strip.Visible = true;
            ((Button)Find(strip, "button_ChangeSize")).PerformClick();
            Assert.Equal(stripSize, strip.Size);
            Assert.Equal(panelSize, panel.ClientSize);
        }
    }
}

using System.Windows.Forms;
using BRIRENEXSessionUserFuncDlg;

namespace Examples
{
    // The 029 topmost strip (number, hands up, message, send file, collapse) over its
    // BRIRENEXUserFunc panel. `mono Examples.exe BRIRENEXSessionUserFuncDlg [number]`
    public static class BRIRENEXSessionUserFuncDlgExample
    {
        public static void Run(string[] args)
        {
            // When arguments are given, they are passed to the constructor, for example the number
            // shown on the strip.
            BRIRENEXUserFuncTopMost strip = args.Length > 0 ? new BRIRENEXUserFuncTopMost(args) : new BRIRENEXUserFuncTopMost();
            BRIRENEXUserFunc panel = new BRIRENEXUserFunc();
            strip.BRIRENEXUserFunc = panel;
            // The caller's part: a click on the strip shows the panel; when the panel is closed
            // (it only hides) the strip comes back. Ctrl+C ends the example.
            panel.VisibleChanged += (s, e) => { if (!panel.Visible) strip.Visible = true; };
            // The strip is the main form. The message loop ends when it closes.
            Application.Run(strip);
        }
    }
}

using System.Windows.Forms;

namespace ValraNia
{
    /// <summary>
    /// A ListView painted through a back buffer, so it does not flicker while rows are added or
    /// checked.
    /// </summary>
    public class ListViewNF : ListView
    {
        /// <summary>
        /// DoubleBuffered is protected, so it can only be switched on from a subclass like this
        /// one.
        /// </summary>
        public ListViewNF()
        {
            this.DoubleBuffered = true;
        }
    }
}

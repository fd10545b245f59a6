namespace KeygenClientModule
{
    /// <summary>
    /// A server's activation record as ClusterData keeps it. Callers use only its two
    /// constructors; nothing in this code checks activation.
    /// </summary>
    public class ActivationData
    {
        public ActivationData()
        {
        }

        /// <summary>
        /// Copy constructor; with no fields there is nothing to copy.
        /// </summary>
        public ActivationData(ActivationData data)
        {
        }
    }
}

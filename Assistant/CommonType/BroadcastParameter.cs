namespace Assistant.CommonType
{
    /// <summary>
    /// Screen-broadcast presets. ToString gives "width|height|framerate|packageSize", e.g.
    /// "1280|720|20|32752".
    /// </summary>
    public class BroadcastParameter
    {
        public static BroadcastParameter[] BroadcastParameters =
        {
            new BroadcastParameter(1280, 720, 20, 32752),
            new BroadcastParameter(1280, 720, 20, 32752),
            new BroadcastParameter(1024, 768, 20, 32752),
        };

        public BroadcastParameter(uint width, uint height, uint framerate, uint packageSize)
        {
            Width = width;
            Height = height;
            Framerate = framerate;
            PackageSize = packageSize;
        }

        public readonly uint Width;

        public readonly uint Height;

        public readonly uint Framerate;

        public readonly uint PackageSize;

        public override string ToString()
        {
            return string.Concat(Width, '|', Height, '|', Framerate, '|', PackageSize);
        }

        /// <summary>
        /// "widthxheight", e.g. "1280x720", as the terminals name their resolutions.
        /// </summary>
        public string GetDisplayResolution()
        {
            return string.Concat(Width, 'x', Height);
        }
    }
}

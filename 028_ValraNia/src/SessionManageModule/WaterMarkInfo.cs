namespace SessionManageModule
{    
    /// <summary>
    /// Address holds a fixed 20 bytes to match the native layout; how many are used depends on
    /// AddressFamily.
    /// </summary>
    public struct WTS_CLIENT_ADDRESS
    {
        public uint AddressFamily;        // AF_INET, AF_IPX, AF_NETBIOS, AF_UNSPEC
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
        public byte[] Address;                    // The client's address bytes.
    }

    public struct WTS_CLIENT_DISPLAY
    {
        public uint HorizontalResolution;   // horizontal dimensions, in pixels
        public uint VerticalResolution;     // vertical dimensions, in pixels
        /// <summary>
        /// ColorDepth is a code, not a bit count.
        /// </summary>
        public uint ColorDepth;             // 1 = 16 color, 2 = 256 color, 4 = 64 k color,
                                            // 8 = 16 M color
    }
}

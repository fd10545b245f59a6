/*
 * Frame size, frame rate and packet size for a broadcast, with three ready-made presets. ToString
 * gives the pipe-separated form that BroadcastClient places in the SetBroadcastParameter message.
 */
using System;

namespace BroadcastModule
{
    public class BroadcastParameter
    {
        /// <summary>
        /// Example: the first preset's ToString gives "1920|1080|1|32752".
        /// </summary>
        public static BroadcastParameter[] BroadcastParameters = new BroadcastParameter[] { 
            new BroadcastParameter(1920,1080,1,32752),
            new BroadcastParameter(1280, 720,20,32752),
            new BroadcastParameter(1024,768,20,32752),
        };
        public readonly UInt32 Width, Height;//广播画面宽高
        public readonly UInt32 Framerate;//广播画面的帧率a_fps
        public readonly UInt32 PackageSize;//每个广播包的大小unit:byte
        public BroadcastParameter(UInt32 width, UInt32 height,UInt32 framerate,UInt32 packageSize)
        {
            this.Width = width;
            this.Height = height;
            this.Framerate = framerate;
            this.PackageSize = packageSize;
        }
        public override string ToString()
        {
            // Fields follow a fixed order, width first, because the service reads them by
            // position.
            return this.Width.ToString()+"|"+this.Height.ToString()+"|"+this.Framerate.ToString()+"|"+this.PackageSize.ToString();
        }
    }
}

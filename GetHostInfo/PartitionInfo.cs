/*
 * Describes one drive partition: its name, label, file system, free space, total size and its
 * owning disk. It is ordered and matched by Name alone. The disk-related properties fall back to
 * defaults when no DiskInfo is attached.
 */
using System;
using System.Management;

namespace GetHostInfo
{
    [Serializable]
    public class PartitionInfo : IComparable
    {
        public string Name = "";
        public string VolumeLabel = "";
        public string DriveFormat = "";
        public ulong TotalFreeSpace = 0;
        public ulong TotalSize = 0;
        public DiskInfo DiskInfo = null;

        public bool IsSystemDrive = false;

        public string DiskPNPDeviceID
        {
            get
            {
                if (DiskInfo != null)
                {
                    return DiskInfo.PNPDeviceID;
                }
                return "";
            }
        }

        public DiskType Type
        {
            get
            {
                if (DiskInfo != null)
                {
                    return DiskInfo.Type;
                }
                // A partition with no owning disk is treated as a fixed disk.
                return DiskType.Fixed;
            }
        }

        public string TotalFreeSpaceText
        {
            get
            {
                return ConvertData.CapacityToString(TotalFreeSpace);
            }
        }

        public string TotalSizeText
        {
            get
            {
                return ConvertData.CapacityToString(TotalSize);
            }
        }

        public ulong Used
        {
            get
            {
                // Byte count derived as size minus free, for example 500000 total and 200000 free
                // gives 300000.
                return TotalSize - TotalFreeSpace;
            }
        }

        /// <summary>
        /// Two partitions count as the same whenever their names are equal, whatever their sizes or
        /// disks.
        /// </summary>
        public bool IsSamePartition(PartitionInfo partitionInfo)
        {
            var isSame = false;
            if (Name == partitionInfo.Name)
            {
                isSame = true;
            }
            return isSame;
        }

        public int CompareTo(object obj)
        {
            var otherPartitionInfo = obj as PartitionInfo;
            // This uses culture-sensitive string comparison of names, so sorting partitions orders
            // them by name such as "C:" before "D:".
            return Name.CompareTo(otherPartitionInfo.Name);
        }
    }
}

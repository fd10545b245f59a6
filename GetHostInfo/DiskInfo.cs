/*
 * Builds a snapshot of physical disks from WMI by walking the associations from each drive to its
 * partitions and from each partition to its logical disks. Accepted logical disks become
 * PartitionInfo entries, and their free space is summed onto the owning DiskInfo. The static
 * Compare methods diff two snapshots, an older and a newer one: disks are matched by PNPDeviceID
 * alone, and partitions by PartitionInfo.IsSamePartition. HostInfoManager keeps the last snapshot
 * as its baseline and calls these diffs on each refresh to decide which add, remove and update
 * events to raise.
 */
namespace GetHostInfo
{
    using System;
    using System.Collections;
    using System.Management;
    using System.Linq;

    [Serializable]
    public class DiskInfo
    {
        /// <summary>
        /// Filled from the WMI Caption property of the drive.
        /// </summary>
        public string Name;
        /// <summary>
        /// The only field IsSameDisk compares, so a drive is matched across snapshots only while
        /// this string stays the same.
        /// </summary>
        public string PNPDeviceID = "";
        public ulong Size;
        /// <summary>
        /// WMI does not report this for the drive. It is the sum of TotalFreeSpace over the
        /// partitions that GetAllDiskInfos accepted, so skipped volumes do not count.
        /// </summary>
        public ulong FreeSpace;
        public string FreeSpaceText { get { return ConvertData.CapacityToString(FreeSpace); } }
        public DiskType Type;
        /// <summary>
        /// Holds PartitionInfo objects. The constructor creates it empty, so callers can call
        /// ToArray on it without a null check.
        /// </summary>
        public ArrayList PartitionInfos;

        public DiskInfo()
        {
            PartitionInfos = new ArrayList();
        }

        /// <summary>
        /// Maps three exact, case-sensitive MediaType strings to enum values. null or any other
        /// text gives DiskType.Unknown.
        /// </summary>
        static private DiskType Convert(string mediaType)
        {
            var type = DiskType.Unknown;
            if (mediaType != null)
            {
                switch (mediaType)
                {
                    case "Fixed hard disk media":
                        type = DiskType.Fixed;
                        break;
                    case "Removable Media":
                        type = DiskType.Removable;
                        break;
                    case "External hard disk media":
                        type = DiskType.External;
                        break;
                }
            }

            return type;
        }

        /// <summary>
        /// Returns null only when the system drive lookup or the drive query fails. A null
        /// collection also ends here, because the foreach then throws. A failure on one drive or
        /// one logical disk is swallowed, so that item is dropped and the rest are still collected.
        /// </summary>
        static public DiskInfo[] GetAllDiskInfos(ManagementScope scope = null)
        {
            ArrayList diskInfos = new ArrayList();
            try
            {
                //获取系统盘
                string systemDrive = SystemInfo.GetSystemDrive(scope);

                var objs = WMIPicker.GetQueryCollection("SELECT * FROM Win32_DiskDrive", scope);
                foreach (ManagementObject obj in objs)
                {
                    try
                    {
                        DiskInfo diskInfo = new DiskInfo();
                        diskInfo.Name = (string)obj["Caption"];
                        diskInfo.PNPDeviceID = (string)obj["PNPDeviceID"];
                        // A missing Size is treated as 0 instead of making the unboxing cast
                        // throw.
                        diskInfo.Size = (UInt64)(obj["Size"] ?? 0UL);
                        diskInfo.Type = Convert((string)obj["MediaType"]);
                        string id = (string)obj["DeviceID"];
                        //获取磁盘
                        var diskPartitions = WMIPicker.GetQueryCollection("ASSOCIATORS OF {Win32_DiskDrive.DeviceID='" + id + "'} WHERE AssocClass =  Win32_DiskDriveToDiskPartition", scope);
                        foreach (ManagementObject diskPartition in diskPartitions)
                        {
                            //获取该磁盘下的所有分区
                            var logicalDisks = WMIPicker.GetQueryCollection("ASSOCIATORS OF {Win32_DiskPartition.DeviceID='" + diskPartition["DeviceID"] + "'} WHERE AssocClass =  Win32_LogicalDiskToPartition", scope);
                            foreach (ManagementObject logicalDisk in logicalDisks)
                            {
                                try
                                {
                                    PartitionInfo partitionInfo = new PartitionInfo();
                                    object val = null;

                                    val = logicalDisk["DeviceID"];
                                    // Each continue here skips the rest of this logical disk. A
                                    // volume missing any of the five properties is neither listed
                                    // nor added to FreeSpace.
                                    if (val == null) continue;
                                    partitionInfo.Name = val as string;

                                    val = logicalDisk["VolumeName"];
                                    if (val == null) continue;
                                    partitionInfo.VolumeLabel = val as string;

                                    val = logicalDisk["FreeSpace"];
                                    if (val == null) continue;
                                    partitionInfo.TotalFreeSpace = (UInt64)val;

                                    val = logicalDisk["Size"];
                                    if (val == null) continue;
                                    partitionInfo.TotalSize = (UInt64)val;

                                    val = logicalDisk["FileSystem"];
                                    if (val == null) continue;
                                    partitionInfo.DriveFormat = val as string;

                                    partitionInfo.DiskInfo = diskInfo;
                                    // A partition is flagged as the system drive by exact string
                                    // match with the name SystemInfo.GetSystemDrive returned.
                                    if (partitionInfo.Name == systemDrive)
                                    {
                                        partitionInfo.IsSystemDrive = true;
                                    }
                                    diskInfo.PartitionInfos.Add(partitionInfo);
                                    diskInfo.FreeSpace += partitionInfo.TotalFreeSpace;
                                }
                                catch (Exception ex)
                                {
                                }
                            }
                        }
                        // The drive is added even if none of its volumes were accepted, in which
                        // case it has an empty partition list and zero FreeSpace.
                        diskInfos.Add(diskInfo);
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                return null;
            }
            return (DiskInfo[])diskInfos.ToArray(typeof(DiskInfo));
        }

        /// <summary>
        /// Equality rests only on PNPDeviceID, so other fields such as size or partitions can
        /// differ between two matching disks.
        /// </summary>
        public bool IsSameDisk(DiskInfo diskInfo)
        {
            bool same = false;
            if (this.PNPDeviceID == diskInfo.PNPDeviceID)
            {
                same = true;
            }

            return same;
        }

        static private void Compare(DiskInfo[] oldDiskInfos, DiskInfo[] newDiskInfos,
            out ArrayList addingPartitionInfos, out ArrayList removePartitionInfos,
            out ArrayList addingDiskInfos, out ArrayList removeDiskInfos)
        {
            addingPartitionInfos = new ArrayList();
            removePartitionInfos = new ArrayList();
            addingDiskInfos = new ArrayList();
            removeDiskInfos = new ArrayList();
        }

        /// <summary>
        /// Returns the entries of the new array that have no IsSamePartition match in the old
        /// array, in the new array's order. The returned objects come from the new snapshot. This
        /// is a nested scan over both arrays.
        /// </summary>
        static public PartitionInfo[] CompareAdding(PartitionInfo[] oldPartitionInfos, PartitionInfo[] newPartitonInfos)
        {
            ArrayList diffPartitionInfos = new ArrayList();
            foreach (var newPartitonInfo in newPartitonInfos)
            {
                bool bInOld = false;
                foreach (var oldPartitionInfo in oldPartitionInfos)
                {
                    if (oldPartitionInfo.IsSamePartition(newPartitonInfo))
                    {
                        bInOld = true;
                        break;
                    }
                }

                if (!bInOld)
                {
                    diffPartitionInfos.Add(newPartitonInfo);
                }
            }

            return (PartitionInfo[])diffPartitionInfos.ToArray(typeof(PartitionInfo));
        }

        /// <summary>
        /// The mirror of the partition CompareAdding: returns old entries that have no match in the
        /// new array. The returned objects come from the old snapshot.
        /// </summary>
        static public PartitionInfo[] CompareRemove(PartitionInfo[] oldPartitionInfos, PartitionInfo[] newPartitonInfos)
        {
            ArrayList diffPartitionInfos = new ArrayList();
            foreach (var oldPartitionInfo in oldPartitionInfos)
            {
                bool bInNew = false;
                foreach (var newPartitonInfo in newPartitonInfos)
                {
                    if (newPartitonInfo.IsSamePartition(oldPartitionInfo))
                    {
                        bInNew = true;
                        break;
                    }
                }

                if (!bInNew)
                {
                    diffPartitionInfos.Add(oldPartitionInfo);
                }
            }

            return (PartitionInfo[])diffPartitionInfos.ToArray(typeof(PartitionInfo));
        }

        /// <summary>
        /// New disks whose PNPDeviceID matches no old disk, taken from the new snapshot in its
        /// order.
        /// </summary>
        public static DiskInfo[] CompareAdding(DiskInfo[] oldDiskInfos, DiskInfo[] newDiskInfos)
        {
            ArrayList diffDiskInfos = new ArrayList();
            foreach (var newDiskInfo in newDiskInfos)
            {
                bool bInOld = false;
                foreach (var oldDiskInfo in oldDiskInfos)
                {
                    if (oldDiskInfo.IsSameDisk(newDiskInfo))
                    {
                        bInOld = true;
                        break;
                    }
                }

                if (!bInOld)
                {
                    diffDiskInfos.Add(newDiskInfo);
                }
            }

            return (DiskInfo[])diffDiskInfos.ToArray(typeof(DiskInfo));

        }

        /// <summary>
        /// Old disks whose PNPDeviceID matches no new disk, taken from the old snapshot.
        /// </summary>
        public static DiskInfo[] CompareRemove(DiskInfo[] oldDiskInfos, DiskInfo[] newDiskInfos)
        {
            ArrayList diffDiskInfos = new ArrayList();
            foreach (var oldDiskInfo in oldDiskInfos)
            {
                bool bInNew = false;
                foreach (var newDiskInfo in newDiskInfos)
                {
                    if (newDiskInfo.IsSameDisk(oldDiskInfo))
                    {
                        bInNew = true;
                        break;
                    }
                }

                if (!bInNew)
                {
                    diffDiskInfos.Add(oldDiskInfo);
                }
            }

            return (DiskInfo[])diffDiskInfos.ToArray(typeof(DiskInfo));
        }

        /// <summary>
        /// Returns the new-side object for each disk found in both snapshots. The break keeps
        /// duplicate old entries from adding the same disk twice, but duplicates inside the new
        /// array each appear.
        /// </summary>
        public static DiskInfo[] CompareEqual(DiskInfo[] oldDiskInfos, DiskInfo[] newDiskInfos)
        {
            ArrayList equalInfos = new ArrayList();
            foreach (var newDiskInfo in newDiskInfos)
            {
                foreach (var oldDiskInfo in oldDiskInfos)
                {
                    if (oldDiskInfo.IsSameDisk(newDiskInfo))
                    {
                        equalInfos.Add(newDiskInfo);
                        break;
                    }
                }
            }

            return (DiskInfo[])equalInfos.ToArray(typeof(DiskInfo));
        }

        /// <summary>
        /// Diffs partitions only on disks present in both snapshots; partitions of a wholly added
        /// or removed disk are not part of this result. When several disks share one PNPDeviceID,
        /// the last matching partition list on each side is the one compared.
        /// </summary>
        public static PartitionInfo[] CompareAddingPartitionInfos(DiskInfo[] oldDiskInfos, DiskInfo[] newDisknfos)
        {
            ArrayList arrayList = new ArrayList();
            foreach (var diskInfo in CompareEqual(oldDiskInfos, newDisknfos))
            {
                ArrayList oldPartitionInfos = null;
                foreach (var oldDiskInfo in oldDiskInfos)
                {
                    if (oldDiskInfo.IsSameDisk(diskInfo))
                    {
                        oldPartitionInfos = oldDiskInfo.PartitionInfos;
                    }
                }

                ArrayList newPartitionInfos = null;
                foreach (var newDiskInfo in newDisknfos)
                {
                    if (diskInfo.IsSameDisk(newDiskInfo))
                    {
                        newPartitionInfos = newDiskInfo.PartitionInfos;
                    }
                }

                // oldPartitionInfos and newPartitionInfos are set here, because CompareEqual
                // yields only disks that matched on both sides.
                var partitionInfos = CompareAdding((PartitionInfo[])oldPartitionInfos.ToArray(typeof(PartitionInfo)),
                    (PartitionInfo[])newPartitionInfos.ToArray(typeof(PartitionInfo)));
                foreach (var partitionInfo in partitionInfos)
                {
                    arrayList.Add(partitionInfo);
                }
            }

            return (PartitionInfo[])arrayList.ToArray(typeof(PartitionInfo));
        }

        /// <summary>
        /// Same walk as CompareAddingPartitionInfos, but it gathers the old partitions that are
        /// gone from each common disk.
        /// </summary>
        public static PartitionInfo[] CompareRemovePartitionInfos(DiskInfo[] oldDiskInfos, DiskInfo[] newDisknfos)
        {
            ArrayList arrayList = new ArrayList();
            foreach (var diskInfo in CompareEqual(oldDiskInfos, newDisknfos))
            {
                ArrayList oldPartitionInfos = null;
                foreach (var oldDiskInfo in oldDiskInfos)
                {
                    if (diskInfo.IsSameDisk(oldDiskInfo))
                    {
                        oldPartitionInfos = oldDiskInfo.PartitionInfos;
                    }
                }

                ArrayList newPartitionInfos = null;
                foreach (var newDiskInfo in newDisknfos)
                {
                    if (diskInfo.IsSameDisk(newDiskInfo))
                    {
                        newPartitionInfos = newDiskInfo.PartitionInfos;
                    }
                }

                var partitionInfos = CompareRemove((PartitionInfo[])oldPartitionInfos.ToArray(typeof(PartitionInfo)),
                    (PartitionInfo[])newPartitionInfos.ToArray(typeof(PartitionInfo)));
                foreach (var partitionInfo in partitionInfos)
                {
                    arrayList.Add(partitionInfo);
                }
            }

            return (PartitionInfo[])arrayList.ToArray(typeof(PartitionInfo));
        }
    }
}

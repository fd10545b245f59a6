/*
 * Declares COM interop interfaces for the Windows Firewall manager. A caller walks from the
 * manager's LocalPolicy to the policy's CurrentProfile, then reads or sets that profile's
 * FirewallEnabled flag.
 */
namespace NetFwTypeLib
{
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeIdentifier marks these as embedded equivalent types, which the runtime matches to the
    /// real COM interfaces by their Guid.
    /// </summary>
    [ComImport, TypeIdentifier, Guid("f7898af5-cac4-4632-a2ec-da06e5111af2")]
    public interface INetFwMgr
    {
        [DispId(1)]
        INetFwPolicy LocalPolicy { [return: MarshalAs(UnmanagedType.Interface)] [DispId(1), MethodImpl(MethodImplOptions.InternalCall)] get; }
    }

    [ComImport, TypeIdentifier, Guid("d46d2478-9ac9-4008-9dc7-5563ce5536cc")]
    public interface INetFwPolicy
    {
        [DispId(1)]
        INetFwProfile CurrentProfile { [return: MarshalAs(UnmanagedType.Interface)] [DispId(1), MethodImpl(MethodImplOptions.InternalCall)] get; }
    }

    [Guid("174a0dda-e9f9-449d-993b-21ab667ca456"), ComImport, TypeIdentifier]
    public interface INetFwProfile
    {
        // Type (DispId 1) takes the first slot; FirewallEnabled's get and set follow it.
        void _VtblGap1_1();
        [DispId(2)]
        bool FirewallEnabled { [DispId(2), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(2), MethodImpl(MethodImplOptions.InternalCall)] set; }
    }
}

/*
 * Declares COM interop views of two Visual Studio automation interfaces: a single window with its
 * kind, caption and a close call, and an enumerable window collection with an indexer and a count.
 * Each member binds by dispatch id, and strings marshal as BSTR.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    [ComImport]
    [Guid("0BEAB46B-4C07-4F94-A8D7-1626020E4E53")]
    [DefaultMember("Caption")]
    public interface Window
    {
        [DispId(121)]
        string Kind { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(121)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Omitting the argument closes the window without saving changes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(132)]
        void Close([In] vsSaveChanges SaveChanges = vsSaveChanges.vsSaveChangesNo);

        /// <summary>
        /// Dispatch id 0 makes Caption the default member, as the DefaultMember attribute states.
        /// </summary>
        [DispId(0)]
        string Caption { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(0)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
    }

    [ComImport]
    [DefaultMember("Item")]
    [Guid("2294311A-B7BC-4789-B365-1C15FF2CD17C")]
    public interface Windows : IEnumerable
    {

        /// <summary>
        /// The index is marshalled as a VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Window Item([In][MarshalAs(UnmanagedType.Struct)] object index);

        [DispId(201)]
        int Count { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(201)] get; }
    }
}

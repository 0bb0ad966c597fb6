/*
 * Declares the managed entry points into a native plugin library, each bound by name through
 * P/Invoke with the cdecl convention. Every function returns a string. Every one except Version,
 * VersionEx and SmartcardList takes exactly one string argument, so any richer data has to travel
 * packed inside those strings. Strings cross the boundary as null-terminated UTF-8 in both
 * directions, and each call blocks the calling thread until the native function returns. The
 * library is loaded on the first call to any member, so a missing file or export shows up as an
 * exception at that call rather than at startup.
 */
using System;
using System.Runtime.InteropServices;

namespace sps_signer
{
    /// <summary>
    /// Holds no state. Callers get only the returned string, plus the Win32 last-error value
    /// through Marshal.GetLastWin32Error, since every import sets SetLastError.
    /// </summary>
    public static class PluginApi
    {
        /// <summary>
        /// The explicit LPUTF8Str attributes override CharSet.Auto for both argument and return, so
        /// text is always converted as UTF-8. For the returned string, the marshaller copies the
        /// native buffer into a managed string and then frees that buffer with CoTaskMemFree, so
        /// the native side must return memory allocated in a compatible way. The cdecl setting must
        /// match how the exports were built; a mismatch corrupts the stack in 32-bit processes.
        /// </summary>
        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string Version();

        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string VersionEx();

        /// <summary>
        /// A null argument is passed as a null pointer. Any other string is copied into a temporary
        /// UTF-8 buffer that is freed once the call returns, so the native side must not keep that
        /// pointer.
        /// </summary>
        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string ComputeHash([MarshalAs(UnmanagedType.LPUTF8Str)] string param);

        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string SignHash([MarshalAs(UnmanagedType.LPUTF8Str)] string param);

        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string SignCms([MarshalAs(UnmanagedType.LPUTF8Str)] string param);


        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string Decrypt([MarshalAs(UnmanagedType.LPUTF8Str)] string param);

        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string SignHashArray([MarshalAs(UnmanagedType.LPUTF8Str)] string param);

        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string ProvidersList([MarshalAs(UnmanagedType.LPUTF8Str)] string param);

        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string FindContainer([MarshalAs(UnmanagedType.LPUTF8Str)] string param);

        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string TryWithoutPin([MarshalAs(UnmanagedType.LPUTF8Str)] string param);

        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string CertificateFromBase64([MarshalAs(UnmanagedType.LPUTF8Str)] string param);

        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string CertificateToBase64([MarshalAs(UnmanagedType.LPUTF8Str)] string param);

        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string CertificatesList([MarshalAs(UnmanagedType.LPUTF8Str)] string param);

        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string FindCertificate([MarshalAs(UnmanagedType.LPUTF8Str)] string param);

        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string SerializeCertificate([MarshalAs(UnmanagedType.LPUTF8Str)] string param);

        /// <summary>
        /// Apart from the two version calls, this is the only import with no argument, so nothing
        /// about it can be parameterised from managed code.
        /// </summary>
        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string SmartcardList();

        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string CreateRequest([MarshalAs(UnmanagedType.LPUTF8Str)] string param);

        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string WriteCertificate([MarshalAs(UnmanagedType.LPUTF8Str)] string param);

        /// <summary>
        /// Has the same signature as CreateRequest; the two differ only by the native export they
        /// bind to, so the caller alone chooses between them.
        /// </summary>
        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string CreateRequestHW([MarshalAs(UnmanagedType.LPUTF8Str)] string param);

        /// <summary>
        /// Likewise identical in shape to WriteCertificate apart from the export name.
        /// </summary>
        [DllImport("selderio-plugin.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.LPUTF8Str)]
        public static extern string WriteCertificateHW([MarshalAs(UnmanagedType.LPUTF8Str)] string param);      
    }
}

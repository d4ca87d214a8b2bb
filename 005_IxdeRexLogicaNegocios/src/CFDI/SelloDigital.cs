using System;
using System.Runtime.InteropServices;


namespace IxdeRex.LogicaNegocios.CFDI
{
    /// <summary>
    /// Struct layout is sequential, so the declared field order must match the native structure.
    /// </summary>
    public struct CRYPT_KEY_PROV_INFO
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwszContainerName;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pwszProvName;
        public uint dwProvType;
        public uint dwFlags;
        public uint cProvParam;
        public IntPtr rgProvParam;
        public uint dwKeySpec;
    }

    public struct CERT_NAME_BLOB
    {
        public int cbData;
        public IntPtr pbData;
    }
}

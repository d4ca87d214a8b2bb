/*
 * Interop blob in which cbData gives the byte count of the unmanaged memory at pbData.
 */
using System;
using System.Diagnostics.Contracts;

namespace TorroRia {
public struct CERT_NAME_BLOB
{
	public int cbData;
	public IntPtr pbData;
}
}

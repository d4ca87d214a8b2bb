/*
 * Interop struct that names a key container and a provider, with both names marshalled as UTF-16
 * string pointers.
 */
using System;
using System.Diagnostics.Contracts;
using System.Runtime.InteropServices;

namespace TorroRia {

public struct CRYPT_KEY_PROV_INFO 
{ 
	[MarshalAs (UnmanagedType.LPWStr)]
	public string	pwszContainerName; 
	[MarshalAs(UnmanagedType.LPWStr)]
	public string	pwszProvName; 
	public uint		dwProvType; 
	public uint		dwFlags; 
	/// <summary>
	/// This is the number of entries at rgProvParam.
	/// </summary>
	public uint		cProvParam; 
	public IntPtr	rgProvParam; 
	public uint		dwKeySpec;
}
}

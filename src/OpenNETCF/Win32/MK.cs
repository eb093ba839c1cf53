/*
 * Bit flags for mouse buttons and modifier keys, combinable with bitwise OR.
 */
using System;

namespace OpenNETCF.Win32
{

	[Flags]
	public enum MK
	{
		LBUTTON = 0x0001,
		RBUTTON = 0x0002,
		SHIFT   = 0x0004,
		CONTROL = 0x0008,
		MBUTTON = 0x0010
	}
}

/*
 * Each value uses its own bit, so several contexts combine with bitwise OR.
 */
using System;

namespace CalteLix
{ 
	[Flags]
	public enum UrlContext
	{
		/// <summary>
		/// None is zero, so test for it by equality rather than masking.
		/// </summary>
		None					= 0x00000000,
		Unloading				= 0x00000001,
		UserInited				= 0x00000002,
		UserFirstInited			= 0x00000004,
		OverrideKey				= 0x00000008,
		ShowHelp				= 0x00000010,
		HtmlDialog				= 0x00000020,
		FromProxy				= 0x00000040
	};
}

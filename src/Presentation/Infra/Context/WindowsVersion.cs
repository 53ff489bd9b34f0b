/*
 * Maps the running OS's major.minor version text to a fixed label: 6.0 through 6.3 get their own
 * constants, and any other pair, older or newer, falls to Windows10.
 */
using System;

namespace Presentation.Infra.Context
{
	public class WindowsVersion
	{
		public const string Windows2008 = "Windows2008";
		public const string Windows7 = "Windows7";
		public const string Windows8 = "Windows8";
		public const string Windows81 = "Windows81";
		public const string Windows10 = "Windows10";

		public static string Name
		{
			get
			{
				switch (String.Format("{0}.{1}", Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor))
				{
					case "6.0":
						return Windows2008;
					case "6.1":
						return Windows7;
					case "6.2":
						return Windows8;
					case "6.3":
						return Windows81;
					default:
						return Windows10;
				}
			}
		}
	}
}

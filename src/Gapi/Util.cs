using System;

namespace Gapi
{
	public static class Util
	{
		// Whole seconds since 1970-01-01 UTC; a local time is converted to UTC first.
		public static long convertToUnixTime (DateTime time)
		{
			return (long)(time.ToUniversalTime () - DateTime.UnixEpoch).TotalSeconds;
		}
	}
}

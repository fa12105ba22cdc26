/*
 * Declares three integer enums of named constants, Options, StatusFlags and ModeFlags, inside an
 * internal static class.
 */
namespace Core
{
	internal static class OptionFlags
	{
		public enum Options : int
		{
			Option32 = 32,
			Option2 = 2,
			Option16 = 16,
			Option4 = 4,
			Option8 = 8,
			Option1 = 1,
		}

		public enum StatusFlags : int
		{
			Status8 = 8,
			Status6 = 6,
			Status7 = 7,
			Status10 = 10,
			Status4 = 4,
		}

		public enum ModeFlags : int
		{
			Mode0 = 0,
			Mode2 = 2,
			Mode1 = 1,
			Mode3 = 3,
		}
	}
}

namespace Lorbenix.GenericLib
{
	public static class LorbenixColors
	{
		/// <summary>
		/// RGB => 98 C3 3C
		/// ARGB =>FF 98 C3 3C
		/// </summary>
		public static readonly uint LORBENIX_GREEN = 0xFF98C33C;
		public const int LORBENIX_GREEN_INT = unchecked((int)0xFF98C33C);

	}
}

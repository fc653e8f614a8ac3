namespace TELTATRO.Common.Navigation
{
	/// <summary>
	/// Menu entry with visibility and permission only, with no text or page to navigate to.
	/// </summary>
	public class FunctionalMenuItem : IMenuItem
	{
		///<summary>
		/// Item CAN be displayed in menu
		///</summary>		
		public bool Display { get; set; }

		///<summary>
		/// Permission required to display
		///</summary>		
		public string? Permission { get; set; }
	}
}

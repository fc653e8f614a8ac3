namespace TELTATRO.Common.Navigation
{
	/// <summary>
	/// Defines items displayed in the website's menu system
	/// </summary>
	public abstract class NavigableMenuItem : IMenuItem
	{   /// <summary>
		/// Item CAN be displayed in menu
		/// </summary>		
		public bool Display { get; set; }
		/// <summary>
		/// Sets menu text
		/// </summary>
		public string Text { get; set; }
		/// <summary>
		/// Page for menu to navigate to
		/// </summary>
		public string Page { get; set; }
		/// <summary>
		/// Sets icon
		/// </summary>
		public string Icon { get; set; }
		/// <summary>
		/// CSS class names to set on element upon load
		/// </summary>
		public string CSS { get; set; }
		/// <summary>
		/// Permission required to display
		/// </summary>		
		public string? Permission { get; set; }
	}
}

namespace Telerik.Cms.Web.UI.Backend
{
	/// <summary>
	/// Revolves around command arguments
	/// </summary>
	public enum CommandMode
	{
		/// <summary>
		/// Don't use any command arguments
		/// </summary>
		None = 0,
		/// <summary>
		/// Use command arguments like Command=Delete&amp;Id=3
		/// </summary>
		QueryString = 1,
		/// <summary>
		/// All commands are webcontrol events Back End DataGrid - CMS_BackendCommand.ascx
		/// </summary>
		AutoPostback = 2,
		/// <summary>
		/// All commands are executed in ajax environment.
		/// </summary>
		Ajax = 3
	}
}

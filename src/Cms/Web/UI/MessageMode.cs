namespace Telerik.Cms.Web.UI
{
	/// <summary>
	/// A message mode.
	/// </summary>
	public enum MessageMode
	{
		/// <summary>
		/// Success message
		/// </summary>
		Success,
		/// <summary>
		/// Error message
		/// </summary>
		Error
	}
}

namespace Telerik.Cms.Web.UI
{
	/// <summary>
	/// Represents the method that will handle a property value changed event.
	/// </summary>
	public delegate void PropertyValueChangedEventHandler(object source, PropertyValueChangedEventArgs e);
}

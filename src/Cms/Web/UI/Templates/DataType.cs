/*
 * Internal four-member enum; its values are implicitly 0 through 3, in declaration order.
 */
namespace Telerik.Cms.Web.UI.Templates
{
	internal enum DataType
	{
		Resource,
		Control,
		DataItem,
		Comment
	}
}

/*
 * Internal three-member enum with explicit values; ChildControls, being 0, is its default.
 */
namespace Telerik.Cms.Web.UI.Templates
{
	internal enum InnerTagsMode
	{
		ChildControls = 0,
		Properties = 1,
		Text = 2
	}
}

using System.ComponentModel;

namespace Telerik.Cms.Web.UI
{
	/// <summary>
	/// Describes a method that validates if a property descriptor is cloneable
	/// </summary>
	public delegate bool ValidateCloneProperty(PropertyDescriptor desc);
}

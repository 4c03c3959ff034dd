namespace Telerik.Cms.Web.UI
{
	/// <summary>
	/// The substitution page mode.
	/// </summary>
	public enum SubstitutionPageMode
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,
		/// <summary>
		/// partial
		/// </summary>
		Partial = 1,
		/// <summary>
		/// Full
		/// </summary>
		Full = 2,
		/// <summary>
		/// Default is an alias of None, so both equal 0.
		/// </summary>
		Default = None
	}
}

namespace Telerik.Cms.Web.UI
{
	using System;

	/// <summary>
	/// Contains information about a ValueChanged Event.
	/// </summary>
	public class ValueChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Both fields are set only in the constructors, so the event data never changes after it
		/// is raised.
		/// </summary>
		private string providerName;
		private object value;

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueChangedEventArgs"/> class.
		/// </summary>
		/// <param name="value"></param>
		public ValueChangedEventArgs(object value)
		{
			// ProviderName stays null when this constructor is used.
			this.value = value;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueChangedEventArgs"/> class.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="providerName"></param>
		public ValueChangedEventArgs(object value, string providerName)
		{
			this.value = value;
			this.providerName = providerName;
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public object Value
		{
			get { return this.value; }
		}

		/// <summary>
		/// Gets the name of the provider.
		/// </summary>
		/// <value>The name of the provider.</value>
		public string ProviderName
		{
			get { return this.providerName; }
		}
	}
}

namespace Telerik.Web.UI.SpamProtection
{
	using System.Web.UI;

	/// <summary>
	/// Defines properties and method that if implemented ensures common ground for all types of spam protection and anti bot techniques.
	/// The starting point is when the web form is still unprepared and the control collection is not yet filled,
	/// so that the spam protector can prepare first and then we can add the rest of the controls.
	/// The validation and analysis of the post data is dome before the validate event firing in the page or group of controls.
	/// The final step is the realizing of a image captcha or similar task that should be done in UI related matters.
	/// </summary>
	public interface ISpamProtector
	{
		/// <summary>
		/// Gets whether the current filled in data is valid.
		/// </summary>
		bool IsValid { get; }

		/// <summary>
		/// Gets or sets the error message from the spam validator.
		/// </summary>
		string ErrorMessage { get; set; }

		/// <summary>
		/// Gets or sets whether the spam protector component is enabled.
		/// </summary>
		bool IsEnabled { get; set; }

		/// <summary>
		/// When the web form is in premature phese, empty and has no child controls the controls must be added first and
		/// then we can build other components upon the child controls provided by the protector.
		/// </summary>
		/// <param name="container"></param>
		void AddChildControls(Control container);

		/// <summary>
		/// After we have added the child controls and the method is called in the ViewState restore phase we can analyse the pre-preparedcontrols for
		/// example honey pot field and fake key(s).
		/// </summary>
		/// <param name="container"></param>
		void LoadPostBackData(Control container);

		/// <summary>
		/// Main place for validation and halting the form execution if values are wrong, sql statements validation, language &amp; country, http referer,
		/// user agent and other.
		/// </summary>
		void ValidatePostBackData();

		/// <summary>
		/// Realize all UI controls that are used to post back data but with a special meaning - cursors, images with codes, etc.
		/// </summary>
		void PreRenderHandler();
	}
}

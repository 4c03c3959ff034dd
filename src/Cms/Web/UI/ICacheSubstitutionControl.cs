namespace Telerik.Cms.Web.UI
{
    using System.Web;
    using System.Web.UI;

    /// <summary>
    /// A control that renders fresh inside an output-cached page through post-cache substitution.
    /// </summary>
    /// <typeparam name="T">The control type itself.</typeparam>
    public interface ICacheSubstitutionControl<T>
        where T : Control, ICacheSubstitutionControl<T>
    {
        /// <summary>
        /// Gets how the control is substituted: Partial renders a detached clone, Full replays the control
        /// on a worker page, Default uses the control's own callback.
        /// </summary>
        SubstitutionPageMode PageMode { get; }

        /// <summary>
        /// Gets the callback that writes the output itself, or null to rebuild the control.
        /// </summary>
        HttpResponseSubstitutionCallback SubstitutionCallback { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is the one rendered at substitution time.
        /// </summary>
        bool IsSubstitution { get; set; }

        /// <summary>
        /// Gets or sets the helper that registered the control.
        /// </summary>
        CacheSubstitutionHelper<T> SubstitutionHelper { get; set; }

        /// <summary>
        /// Gets or sets the writer that captures the content in Full mode.
        /// </summary>
        HtmlTextWriter Output { get; set; }

        /// <summary>
        /// Returns a clone that carries every property that affects output.
        /// </summary>
        T Clone();
    }
}

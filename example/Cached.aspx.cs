using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Cms.Web;
using Telerik.Cms.Web.UI;

/// <summary>
/// The output-cached page. As the CMS host's page does, it allows cache substitution, so the
/// substitution controls on it render fresh while the rest of the page comes from the cache.
/// </summary>
public partial class CachedPage : Page, ICmsEntryPoint
{
    /// <summary>
    /// Gets a value indicating whether controls may render fresh inside the cached output.
    /// </summary>
    public bool AllowCacheSubstitution
    {
        get { return true; }
    }

    /// <summary>
    /// Adds the composite substitution control, which is defined in this file.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        FreshTimeControl fresh = new FreshTimeControl();
        fresh.ID = "compositeTime";
        this.compositeHolder.Controls.Add(fresh);
    }
}

/// <summary>
/// A composite substitution control (Partial mode, the default) that shows the time of the
/// request it is rendered for.
/// </summary>
public class FreshTimeControl : CacheSubstitutionCompositeControl
{
    private Literal time;

    /// <summary>
    /// Renders a span around the time.
    /// </summary>
    protected override HtmlTextWriterTag TagKey
    {
        get { return HtmlTextWriterTag.Span; }
    }

    /// <summary>
    /// Creates the literal that carries the time.
    /// </summary>
    protected override void CreateChildControls()
    {
        this.time = new Literal();
        this.Controls.Add(this.time);
    }

    /// <summary>
    /// Runs before each render, also on every substitution: stamps the current time.
    /// </summary>
    public override void OnCallback()
    {
        this.EnsureChildControls();
        this.time.Text = DateTime.Now.Ticks.ToString();
    }
}

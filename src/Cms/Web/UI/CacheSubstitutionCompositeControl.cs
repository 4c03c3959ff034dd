using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Telerik.Framework.Web;

namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// Composite control that renders fresh inside an output-cached page through a response
    /// substitution callback, unless the entry page disallows it.
    /// </summary>
    public class CacheSubstitutionCompositeControl : CompositeControl, ICacheSubstitutionControl<CacheSubstitutionCompositeControl>, ICloneable
    {
        protected override void Render(HtmlTextWriter writer)
        {
            // Rendering happens directly in design mode, for the substitution clone itself, or
            // when no callback was registered. Otherwise only the substitution marker is written
            // here.
            if ((this.DesignMode) || (this.IsSubstitution) || (CacheSubstitutionHelper<CacheSubstitutionCompositeControl>.RegisterPostCacheCallBack(this.Context, this) == false))
            {
                this.OnCallback();
                if ((this.output) != null)
                {
                    // In Full mode the content goes into the captured writer supplied by the
                    // helper rather than into the page.
                    base.Render(this.output);

                    if ((this.PageMode == SubstitutionPageMode.Full) && (!this.IsSubstitution))
                    {
                        // Only the original instance registers the follow-up callback, so the
                        // clone does not register again.
                        this.SubstitutionHelper.RegisterPostCacheCallBack(this.Context);
                    }
                }
                else
                {
                    if (this.SubstitutionCallback != null)
                    {
                        writer.Write(this.SubstitutionCallback(this.Context));
                    }
                    else
                    {
                        base.Render(writer);
                    }
                }
            }
        }


        #region ICacheSubstitutionControl <CacheSubstitutionCompositeControl> Members

        /// <summary>
        /// Set by CacheSubstitutionHelper on the instances it renders outside the cached page.
        /// </summary>
        private bool isSubst;
        /// <summary>
        /// Gets or sets whether the control is a substitution(cache-less) control instance.
        /// </summary>
        public virtual bool IsSubstitution
        {
            get { return this.isSubst; }
            set { this.isSubst = value; }
        }

        private HtmlTextWriter output;
        /// <summary>
        /// Gets or sets a reference to the preprocessed control content.
        /// </summary>
        public virtual HtmlTextWriter Output
        {
            get { return this.output; }
            set { this.output = value; }
        }

        private CacheSubstitutionHelper<CacheSubstitutionCompositeControl> substitutionHelper;
        /// <summary>
        /// Gets or sets a instance of <see cref="CacheSubstitutionHelper <CacheSubstitutionCompositeControl>" substitution helper./>
        /// </summary>
        public virtual CacheSubstitutionHelper<CacheSubstitutionCompositeControl> SubstitutionHelper
        {
            get { return this.substitutionHelper; }
            set { this.substitutionHelper = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the control its a Page<see cref="SubstitutionPageMode"/> or a Control(default).
        /// </summary>
        public virtual SubstitutionPageMode PageMode { get { return SubstitutionPageMode.Partial; } }

        /// <summary>
        /// Gets a value indicating whether <see cref="System.Web.HttpResponse"/> callBack method.
        /// If the value is null/false, the control will be instantiated as a substitution bases on virtual resources.
        /// </summary>
        public virtual System.Web.HttpResponseSubstitutionCallback SubstitutionCallback { get { return null; } }

        /// <summary>
        /// Gets a value if the substitution is enabled.
        /// </summary>
        public virtual bool SubstitutionEnabled { get { return true; } }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Implements ICloneable.<see cref="System.ICloneable"/>.
        /// </summary>
        /// <returns>A clone instance of the current control.</returns>
        public virtual CacheSubstitutionCompositeControl Clone()
        {
            return (CacheSubstitutionCompositeControl)ControlHelper.Clone(this);
        }

        #endregion

        /// <summary>
        /// CallBack method that executes just after the <see cref="CacheSubstitutionCompositeControl"/> is completly instantiated as a SubstitutionInstance.
        /// </summary>
        public virtual void OnCallback()
        { }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion
    }
}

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
    /// User-control variant of the cache substitution control. When SubstitutionEnabled is false it
    /// always renders inline.
    /// </summary>
    public class CacheSubstitutionUserControl : System.Web.UI.UserControl, ICacheSubstitutionControl<CacheSubstitutionUserControl>, ICloneable
    {
        protected override void Render(HtmlTextWriter writer)
        {
            if (this.SubstitutionEnabled)
            {
                // The same decision as the composite control: render directly, or defer to a
                // response substitution callback.
                if ((this.DesignMode) || (this.IsSubstitution) || (CacheSubstitutionHelper<CacheSubstitutionUserControl>.RegisterPostCacheCallBack(this.Context, this) == false))
                {
                    this.OnCallback();
                    if ((this.output) != null)
                    {
                        base.Render(this.output);

                        if ((this.PageMode == SubstitutionPageMode.Full) && (!this.IsSubstitution))
                        {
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
            else
            {
                base.Render(writer);
            }
        }


        #region ICacheSubstitutionControl <CacheSubstitutionUserControl> Members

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

        private CacheSubstitutionHelper<CacheSubstitutionUserControl> substitutionHelper;
        /// <summary>
        /// Gets or sets a instance of <see cref="CacheSubstitutionHelper <CacheSubstitutionUserControl>" substitution helper./>
        /// </summary>
        public virtual CacheSubstitutionHelper<CacheSubstitutionUserControl> SubstitutionHelper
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

        /// <summary>
        /// CallBack method that executes just after the <see cref="CacheSubstitutionUserControl"/> is completly instantiated as a SubstitutionInstance.
        /// </summary>
        public virtual void OnCallback()
        { }

        /// <summary>
        /// Provides the clone of the current control.
        /// </summary>
        /// <returns>A clone instance of the current control</returns>
        public virtual CacheSubstitutionUserControl Clone()
        {
            // This clone is what the helper renders in Partial mode, so it must carry every
            // property that affects output.
            return (CacheSubstitutionUserControl)ControlHelper.Clone(this);
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion
    }
}

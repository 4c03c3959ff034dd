// PLACEHOLDER
namespace Telerik.Framework.Web
{
    using System;
    using System.Collections.Generic;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public abstract class ViewModeControl<T> : CompositeControl, IViewModeControl
        where T : Control
    {
        public virtual string Name { get { throw new NotImplementedException(); } }
        public virtual string Title { get { throw new NotImplementedException(); } }
        public virtual IList<string> Route { get { throw new NotImplementedException(); } }
        public virtual string ParameterKey { get { throw new NotImplementedException(); } }
        public virtual string ParentIdKey { get { throw new NotImplementedException(); } }
        protected virtual string AdditionalTemplateKey { get { throw new NotImplementedException(); } }
    }
}

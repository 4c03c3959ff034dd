// PLACEHOLDER
namespace Telerik.Cms.Web.UI.Templates
{
    using System;
    using System.Collections.Generic;
    using System.Web.UI;

    internal class ControlBuilder : ObjectBuilder
    {
        internal ControlBuilder(ObjectBuilder parent, string html, object third)
        {
            throw new NotImplementedException();
        }

        internal string TagName { get; set; }

        internal IList<ControlBuilder> ChildBuilders { get { throw new NotImplementedException(); } }

        internal virtual Control CreateControl(Control bindingContainer)
        {
            throw new NotImplementedException();
        }
    }
}

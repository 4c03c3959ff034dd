// PLACEHOLDER
namespace Telerik.Cms.Web.UI.Templates
{
    using System;
    using System.Resources;
    using System.Web.UI;

    internal class RootBuilder : ControlBuilder
    {
        public RootBuilder(ResourceManager resourceManager, string declaration)
            : base(null, declaration, null)
        {
        }

        public void CreateChildControls(Control container, Control bindingContainer)
        {
            throw new NotImplementedException();
        }
    }
}

/*
 * Design-time support for FormItemHelp. It turns on template editing, builds child controls before
 * drawing the control, and offers one template group that edits the control's ItemTemplate
 * property.
 */
namespace Telerik.Cms.Web.UI
{
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.WebControls;
    using System.Drawing.Design;
    using System.Web.Configuration;

    public class FormItemHelpDesigner : ControlDesigner
    {
        private TemplateGroupCollection templateGroups;

        public FormItemHelpDesigner()
        {
        }

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            base.SetViewFlags(ViewFlags.TemplateEditing, true);
        }

        public override string GetDesignTimeHtml()
        {
            FormItemHelp control = (FormItemHelp)this.Component;
            control.EnsureDesignTimeChildControls();
            return base.GetDesignTimeHtml();
        }

        public override TemplateGroupCollection TemplateGroups
        {
            get
            {
                // Built on first access and cached, so later reads return the same collection,
                // with one ItemTemplate group added to the base groups.
                if (templateGroups == null)
                {
                    templateGroups = base.TemplateGroups;

                    TemplateGroup templateGroup;
                    TemplateDefinition templateDef;
                    FormItemHelp owner = (FormItemHelp)Component;

                    templateGroup = new TemplateGroup("ItemTemplate");

                    // Binds the definition to the ItemTemplate property of the designed control;
                    // the final true limits the template to server controls.
                    templateDef = new TemplateDefinition(this, "ItemTemplate", owner, "ItemTemplate", true);
                    templateGroup.AddTemplateDefinition(templateDef);           
                    templateGroups.Add(templateGroup);
                }

                return templateGroups;
            }
        }

        public override bool AllowResize
        {
            get
            {
                // Lets the design surface resize the control.
                return true;
            }
        }

    }
}

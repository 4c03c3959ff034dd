/*
 * Wraps parsed child builders as an ITemplate: CreateControl returns a template holding this
 * builder and the binding container, and each InstantiateIn call rebuilds the children in order
 * into the given container.
 */
namespace Telerik.Cms.Web.UI.Templates
{
	using System.Web.UI;

	internal class TemplateBuilder : ControlBuilder
	{
		internal TemplateBuilder(string html, PropertyBuilder parent) : base(parent, html, null)
		{
			base.TagName = "TemplateBuilder";
		}

		internal override Control CreateControl(Control bindingContainer)
		{
			return new SimpleTmplate(this, bindingContainer);
		}

		private class SimpleTmplate : Control, ITemplate
		{
			private TemplateBuilder parent;
			private Control bindingContainer;

			public SimpleTmplate(TemplateBuilder parent, Control bindingContainer)
			{
				this.parent = parent;
				this.bindingContainer = bindingContainer;
			}

			public void InstantiateIn(Control container)
			{
				foreach (ControlBuilder child in parent.ChildBuilders)
				{
					// Root builders fill the container themselves; every other child gives one
					// control added here.
					if (child is RootBuilder)
						((RootBuilder)child).CreateChildControls(container, bindingContainer);
					else container.Controls.Add(child.CreateControl(bindingContainer));
				}
			}
		}
	}
}

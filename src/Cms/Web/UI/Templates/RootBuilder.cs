namespace Telerik.Cms.Web.UI.Templates
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Resources;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// Parses a whole template declaration (the text of an .ascx file) without the ASP.NET page
    /// compiler. The declaration is parsed once; <see cref="CreateChildControls"/> builds a new control
    /// tree from it on every call. <c>&lt;%@ Register %&gt;</c> directives map tag prefixes to
    /// namespaces ("asp" is System.Web.UI.WebControls), and <c>&lt;%$ Resources: Key %&gt;</c>
    /// expressions read the resource manager handed in.
    /// </summary>
    internal class RootBuilder : ControlBuilder
    {
        // Initialized before the base constructor parses the declaration, which fills them.
        private readonly List<Registration> registrations = new List<Registration>();
        private readonly ResourceManager resourceManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="RootBuilder"/> class.
        /// </summary>
        /// <param name="resourceManager">Resolves <c>&lt;%$ Resources: Key %&gt;</c>; may be null when the template uses none.</param>
        /// <param name="declaration">The template declaration.</param>
        public RootBuilder(ResourceManager resourceManager, string declaration)
            : base(null, declaration ?? string.Empty, null)
        {
            this.resourceManager = resourceManager;
        }

        /// <summary>
        /// Gets this builder.
        /// </summary>
        internal override RootBuilder Root
        {
            get { return this; }
        }

        /// <summary>
        /// Creates the template's controls and adds them straight into the container.
        /// </summary>
        /// <param name="container">The control that receives the parsed controls.</param>
        /// <param name="bindingContainer">The binding container the template is instantiated for.</param>
        public void CreateChildControls(Control container, Control bindingContainer)
        {
            foreach (ControlBuilder child in this.ChildBuilders)
            {
                container.Controls.Add(child.CreateControl(bindingContainer));
            }
        }

        /// <summary>
        /// Reads a directive. Register maps a tag prefix to a namespace; Control and the other
        /// directives change nothing for a parsed template.
        /// </summary>
        internal void AddDirective(TemplateTag directive)
        {
            if (!string.Equals(directive.Name, "Register", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            string prefix = directive.GetAttribute("TagPrefix");
            string ns = directive.GetAttribute("Namespace");
            if (string.IsNullOrEmpty(prefix) || string.IsNullOrEmpty(ns))
            {
                throw new HttpParseException("A template supports only <%@ Register TagPrefix=\"...\" Namespace=\"...\" Assembly=\"...\" %>.");
            }

            string assemblyName = directive.GetAttribute("Assembly");
            Registration registration = new Registration();
            registration.Prefix = prefix;
            registration.Namespace = ns;
            registration.Assembly = string.IsNullOrEmpty(assemblyName) ? null : Assembly.Load(assemblyName);
            this.registrations.Add(registration);
        }

        /// <summary>
        /// Finds the type of a server tag: a registered or "asp" prefix names a class in its namespace;
        /// an HTML tag with runat="server" becomes an HTML control.
        /// </summary>
        internal Type ResolveType(TemplateTag tag)
        {
            if (tag.Prefix == null)
            {
                return RootBuilder.GetHtmlControlType(tag);
            }

            Type type = null;
            if (string.Equals(tag.Prefix, "asp", StringComparison.OrdinalIgnoreCase))
            {
                type = typeof(Control).Assembly.GetType("System.Web.UI.WebControls." + tag.LocalName, false, true);
            }

            for (int i = 0; type == null && i < this.registrations.Count; i++)
            {
                Registration registration = this.registrations[i];
                if (string.Equals(registration.Prefix, tag.Prefix, StringComparison.OrdinalIgnoreCase))
                {
                    string fullName = registration.Namespace + "." + tag.LocalName;
                    if (registration.Assembly != null)
                    {
                        type = registration.Assembly.GetType(fullName, false, true);
                    }
                    else
                    {
                        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                        {
                            type = assembly.GetType(fullName, false, true);
                            if (type != null)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            if (type == null)
            {
                throw new HttpParseException(string.Format("Unknown server tag '{0}'.", tag.Name));
            }
            return type;
        }

        /// <summary>
        /// Gets the string for a <c>&lt;%$ Resources: Key %&gt;</c> expression in the current UI culture.
        /// </summary>
        internal string GetResourceString(string key)
        {
            if (this.resourceManager == null)
            {
                throw new InvalidOperationException(string.Format("The template uses <%$ Resources: {0} %> but has no resource manager.", key));
            }

            string value = this.resourceManager.GetString(key);
            if (value == null)
            {
                throw new InvalidOperationException(string.Format("The resource '{0}' was not found in '{1}'.", key, this.resourceManager.BaseName));
            }
            return value;
        }

        /// <summary>
        /// A tag prefix registered by a Register directive.
        /// </summary>
        private sealed class Registration
        {
            internal string Prefix;
            internal string Namespace;
            internal Assembly Assembly;
        }

        private static Type GetHtmlControlType(TemplateTag tag)
        {
            switch (tag.Name.ToLowerInvariant())
            {
                case "a":
                    return typeof(HtmlAnchor);
                case "img":
                    return typeof(HtmlImage);
                case "input":
                    switch ((tag.GetAttribute("type") ?? "text").ToLowerInvariant())
                    {
                        case "password":
                            return typeof(HtmlInputPassword);
                        case "checkbox":
                            return typeof(HtmlInputCheckBox);
                        case "radio":
                            return typeof(HtmlInputRadioButton);
                        case "hidden":
                            return typeof(HtmlInputHidden);
                        case "submit":
                            return typeof(HtmlInputSubmit);
                        case "reset":
                            return typeof(HtmlInputReset);
                        case "button":
                            return typeof(HtmlInputButton);
                        case "image":
                            return typeof(HtmlInputImage);
                        case "file":
                            return typeof(HtmlInputFile);
                        default:
                            return typeof(HtmlInputText);
                    }
                default:
                    return typeof(HtmlGenericControl);
            }
        }
    }
}

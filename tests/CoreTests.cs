/*
 * Tests the library's helpers: query-string and route handling in ControlUtils, control search,
 * cloning and property copying in ControlHelper, template lookups in GenericContainer, and
 * designer lookup in ControlDesigner. Tests whose helpers read the current request run under
 * WebHost.Run with a given URL, so the helper sees that URL's query. The others build control
 * trees directly, with no page involved.
 */
namespace Cms.Web.UI.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Telerik.Cms.Web.UI;
    using Telerik.Cms.Web.UI.SpamProtection.Design;
    using Telerik.Framework.Web;
    using Telerik.Framework.Web.Design;
    using Telerik.Web.UI.SpamProtection;
    using Xunit;

    public class CoreTests
    {
        [Fact]
        public void CreateUrlCommand_sets_and_removes_route_parameter_and_parent_on_the_current_query()
        {
            WebHost.Test(() => WebHost.Run("/Admin.aspx?route=old&item=1&x=y", c =>
            {
                // The route segments are joined with dots into route. item is set and URL-encoded,
                // with the space becoming a plus sign. x stays in place, and parent is appended at
                // the end because it was absent.
                Assert.Equal("/Admin.aspx?route=a.b&item=a+b&x=y&parent=7", ControlUtils.CreateUrlCommand(new List<string> { "a", "b" }, "item", "a b", "parent", "7"));
                // The brace placeholder value is kept unencoded. parent does not appear because
                // its name was not passed.
                Assert.Equal("/Admin.aspx?route=a&item={#id}&x=y", ControlUtils.CreateUrlCommand(new List<string> { "a" }, "item", "{#id}"));
                // An empty route list and null values remove route, item and parent, leaving only
                // x.
                Assert.Equal("/Admin.aspx?x=y", ControlUtils.CreateUrlCommand(new List<string>(), "item", null, "parent", null));
            }));
        }

        [Fact]
        public void CreateUrlCommand_leaves_a_bare_path_when_no_query_is_left()
        {
            // Once every key is removed, the question mark goes too.
            WebHost.Test(() => WebHost.Run("/Admin.aspx?route=old", c =>
                Assert.Equal("/Admin.aspx", ControlUtils.CreateUrlCommand(new List<string>()))));
        }

        [Fact]
        public void RemoveQueryStringKey_drops_the_key_and_keeps_the_others()
        {
            Assert.Equal("/p.aspx?a=1&c=3", ControlUtils.RemoveQueryStringKey("/p.aspx?a=1&b=2&c=3", "b"));
            Assert.Equal("/p.aspx", ControlUtils.RemoveQueryStringKey("/p.aspx", "b"));
            // The remaining keys keep their original encoding, so an encoded ampersand or equals
            // sign inside a value is not split into new pairs.
            Assert.Equal("/p.aspx?a=x%26y%3dz+w&c=3", ControlUtils.RemoveQueryStringKey("/p.aspx?a=x%26y%3dz+w&b=2&c=3", "b"));
            // Repeated keys keep their order around the removed one.
            Assert.Equal("/p.aspx?t=a&t=b", ControlUtils.RemoveQueryStringKey("/p.aspx?t=a&b=2&t=b", "b"));
        }

        [Fact]
        public void Routes_are_parsed_generated_sliced_and_matched_against_the_request()
        {
            // Empty segments left by doubled or trailing dots are dropped.
            Assert.Equal(new[] { "a", "b" }, ControlUtils.ParseRoute("a..b."));
            Assert.Equal("a.b.c", ControlUtils.GenerateRouteString(new[] { "a", "b", "c" }));
            Assert.Equal(string.Empty, ControlUtils.GenerateRouteString(new string[0]));
            Assert.Throws<ArgumentNullException>(() => ControlUtils.GenerateRouteString(null));
            // The route is kept up to and including the given command, or whole when the command
            // is not in it.
            Assert.Equal(new[] { "a", "b" }, ControlUtils.SliceRoute(new[] { "a", "b", "c" }, "b"));
            Assert.Equal(new[] { "a", "b", "c" }, ControlUtils.SliceRoute(new[] { "a", "b", "c" }, "x"));
            // With route=list.edit.view in the request, edit counts as current even though it is a
            // middle segment.
            WebHost.Test(() => WebHost.Run("/Admin.aspx?route=list.edit.view", c =>
            {
                Assert.True(ControlUtils.IsCurrentCommand("edit"));
                Assert.False(ControlUtils.IsCurrentCommand("delete"));
            }));
        }

        [Fact]
        public void FindControl_searches_outward_through_naming_containers_and_rejects_a_detached_control()
        {
            WebHost.Test(() =>
            {
                Control found = null;
                WebHost.Get(new TestPage(p =>
                {
                    Repeater outer = new Repeater { ID = "outer" };
                    Label inner = new Label { ID = "inner" };
                    outer.Controls.Add(inner);
                    p.Form.Controls.Add(outer);
                    p.Form.Controls.Add(new Label { ID = "target" });
                    // The search starts at inner, inside the outer Repeater's naming container,
                    // and finds target in the form, so it must move outward. It runs at Load, when
                    // the tree is attached to the page.
                    p.Loaded += (s, e) => found = ControlHelper.FindControl(inner, "target");
                }));
                Assert.Equal("target", found.ID);

                // When the tree is not attached to any page, the search throws HttpException.
                Panel detached = new Panel();
                Label child = new Label();
                detached.Controls.Add(child);
                Assert.Throws<HttpException>(() => ControlHelper.FindControl(child, "target"));
            });
        }

        [Fact]
        public void GetChildControl_prefers_direct_children_and_GetChildControls_lists_in_pre_order()
        {
            Panel container = new Panel();
            Panel nested = new Panel();
            nested.Controls.Add(new Label { ID = "deep" });
            container.Controls.Add(nested);
            container.Controls.Add(new Label { ID = "shallow" });

            // The direct child wins even though the nested label comes first in pre-order, which
            // is the order GetChildControls reports.
            Assert.Equal("shallow", ControlHelper.GetChildControl<Label>(container).ID);
            Assert.Equal(new[] { "deep", "shallow" }, ControlHelper.GetChildControls(container, typeof(Label)).Select(c => c.ID));
        }

        [Fact]
        public void Clone_copies_the_writable_properties_of_a_page_control_to_a_new_control()
        {
            WebHost.Test(() =>
            {
                Label clone = null;
                Label target = new Label { Text = "keep" };
                WebHost.Get(new TestPage(p =>
                {
                    Label source = new Label { ID = "source", Text = "hello", CssClass = "note" };
                    p.Form.Controls.Add(source);
                    p.Loaded += (s, e) =>
                    {
                        // Clone gives a new Label carrying ID, Text and CssClass. CopyProperties
                        // skips Text because its filter returns false for it, so target keeps its
                        // own text but takes the source's ID and CssClass.
                        clone = (Label)ControlHelper.Clone(source);
                        p.Form.Controls.Add(target);
                        ControlHelper.CopyProperties(source, target, pd => pd.Name != "Text");
                    };
                }));
                Assert.Equal(new[] { "source", "hello", "note" }, new[] { clone.ID, clone.Text, clone.CssClass });
                Assert.Equal(new[] { "source", "keep", "note" }, new[] { target.ID, target.Text, target.CssClass });
            });
        }

        [Fact]
        public void GenericContainer_finds_template_controls_by_id_type_and_traverse_order()
        {
            // Each assertion gets a fresh tree: deep sits inside nested, and shallow is a direct
            // child.
            Func<GenericContainer<Panel>> create = () =>
            {
                GenericContainer<Panel> container = new GenericContainer<Panel>(new Panel()) { TemplateName = "layout.ascx" };
                Panel nested = new Panel { ID = "nested" };
                nested.Controls.Add(new Label { ID = "deep" });
                container.Controls.Add(nested);
                container.Controls.Add(new Label { ID = "shallow" });
                return container;
            };

            // Lookup by ID reaches the nested label. The type-only and breadth-first lookups take
            // the direct child, while depth-first reaches deep first.
            Assert.Equal("deep", create().GetControl<Label>("deep", true).ID);
            Assert.Equal("shallow", create().GetControl<Label>().ID);
            Assert.Equal("shallow", create().GetControl<Label>(TraverseMethod.BreadthFirst).ID);
            Assert.Equal("deep", create().GetControl<Label>(TraverseMethod.DepthFirst).ID);
            // A missing control gives null when it is not required, and a TemplateException when
            // it is. The exception message names the template file, the full type name and the ID.
            Assert.Null(create().GetControl<TextBox>("deep", false));
            TemplateException missing = Assert.Throws<TemplateException>(() => create().GetControl<TextBox>("title", true));
            Assert.Contains("layout.ascx", missing.Message);
            Assert.Contains("System.Web.UI.WebControls.TextBox", missing.Message);
            Assert.Contains("title", missing.Message);

            // A deep search meets the same ID in two naming containers and keeps the first.
            GenericContainer<Panel> deep = new GenericContainer<Panel>(new Panel(), true);
            foreach (string text in new[] { "first", "second" })
            {
                GenericContainer item = new GenericContainer();
                item.Controls.Add(new Label { ID = "title", Text = text });
                deep.Controls.Add(item);
            }
            // The map is keyed by ID; the stored control is cast back to Label to read which
            // item's text was kept.
            Assert.Equal("first", ((Label)deep.FindControls<Label>()["title"]).Text);
        }

        [Fact]
        public void GetControlDesigner_prefers_the_designer_mapped_in_web_config_over_the_attribute()
        {
            WebHost.Test(() => WebHost.Run("/SpamDesigner.aspx", c =>
            {
                // SpamProtector's full name is mapped to the example designer in web.config, and
                // that mapping wins. DerivedProtector has no mapping under its own name, so its
                // designer comes from elsewhere. Label gets none at all.
                Assert.Equal("Example.ExampleSpamProtectorDesigner", ControlDesigner.GetControlDesigner(typeof(SpamProtector)).GetType().FullName);
                Assert.IsType<SpamProtectorControlDesigner>(ControlDesigner.GetControlDesigner(typeof(DerivedProtector)));
                Assert.Null(ControlDesigner.GetControlDesigner(typeof(Label)));
            }));
        }

        /// <summary>
        /// A subclass that has no designer mapped under its own full name.
        /// </summary>
        public class DerivedProtector : SpamProtector
        {
        }
    }
}

/*
 * Checks the declarative template parser. Each test loads a template through
 * ControlUtils.GetTemplate, instantiates it into a container on a TestPage and serves that page
 * in-process. The assertions cover both the control tree and the rendered HTML. Every body runs
 * through WebHost.Test, so it executes inside the example application's domain. The cases are
 * attributes, Repeater binding across a postback, resource expressions, ParseChildren(false)
 * children, view-key lookup and template errors.
 */
namespace Cms.Web.UI.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Telerik.Cms.Web.UI;
    using Telerik.Cms.Web.UI.Backend;
    using Telerik.Cms.Web.UI.Resources;
    using Telerik.Framework.Web;
    using Xunit;

    /// <summary>
    /// The declarative template parser, driven through ControlUtils.GetTemplate.
    /// </summary>
    public class TemplateTests
    {
        /// <summary>
        /// Virtual path of the parsed template that most tests share; Instantiate loads it.
        /// </summary>
        private const string Parsed = "~/Templates/Parser/Parsed.htm";

        [Fact]
        public void Declared_attributes_set_properties_sub_properties_collection_items_and_html_controls()
        {
            WebHost.Test(() =>
            {
                GenericContainer c = null;
                Response r = WebHost.Get(new TestPage(p => c = Instantiate(p)));

                Label label = c.GetControl<Label>("label", true);
                Assert.Equal("lbl", label.CssClass);
                Assert.True(label.Font.Bold);
                Assert.Equal(Unit.Pixel(120), label.Width);

                DropDownList list = c.GetControl<DropDownList>("list", true);
                Assert.True(list.AutoPostBack);
                Assert.Equal(BorderStyle.Dashed, list.BorderStyle);
                // Each item is flattened to value:text:selected, so order, text and selection are
                // compared in one assertion.
                Assert.Equal(new[] { "1:One & more:False", "2:Two:True" }, list.Items.Cast<ListItem>().Select(i => i.Value + ":" + i.Text + ":" + i.Selected));

                Assert.Equal("Home", c.GetControl<HtmlAnchor>("home", true).Title);
                Assert.Equal("h2", c.GetControl<HtmlGenericControl>("title", true).TagName);
                Assert.IsType<HtmlInputCheckBox>(c.GetControl<Control>("agree", true));

                // Client IDs carry the container's ID as a prefix (t_home, t$agree) because
                // Instantiate names the container "t".
                Assert.Contains("<a id=\"t_home\" href=\"Default.aspx\" title=\"Home\" class=\"nav\">Home</a>", r.Html);
                Assert.Contains("<input name=\"t$agree\" id=\"t_agree\" type=\"checkbox\" />", r.Html);
                Assert.DoesNotContain("page compiler", r.Html);
            });
        }

        [Fact]
        public void Repeater_ItemTemplate_binds_Eval_and_Container_DataItem_and_keeps_them_across_a_postback()
        {
            WebHost.Test(() =>
            {
                Action<TestPage> build = p =>
                {
                    Repeater entries = Instantiate(p).GetControl<Repeater>("entries", true);
                    p.Loaded += (s, e) =>
                    {
                        // Binds only on the first GET; on the postback the items must be rebuilt
                        // from view state, which the loop below checks.
                        if (!p.IsPostBack)
                        {
                            entries.DataSource = new[] { new Entry(1, "First"), new Entry(2, "Second") };
                            entries.DataBind();
                        }
                    };
                };
                Response first = WebHost.Get(new TestPage(build));
                // Posts back every hidden input of the first response, view state included, with
                // no extra fields.
                Response back = WebHost.Post(new TestPage(build), first, null);

                foreach (Response r in new[] { first, back })
                {
                    // The trailing #1 and #2 are Entry.ToString output, so both the bound Id and
                    // the item itself reach the markup; IDs are matched only by pattern.
                    Assert.Matches("<ul><li><a id=\"\\w+entry\\w*\" href=\"item.aspx\\?id=1\">First</a>#1</li>"
                        + "<li><a id=\"\\w+entry\\w*\" href=\"item.aspx\\?id=2\">Second</a>#2</li></ul>", r.Html);
                }
            });
        }

        [Fact]
        public void Resources_expressions_read_the_localization_resources_in_text_and_attributes()
        {
            WebHost.Test(() =>
            {
                GenericContainer c = null;
                Response r = WebHost.Get(new TestPage(p => c = Instantiate(p)));

                // Messages is the library's resource class, so the expected text follows the
                // current culture rather than being fixed here.
                Assert.Equal(Messages.Cancel, c.GetControl<Label>("label", true).Text);
                Assert.Matches("<h2 id=\"\\w*title\" class=\"title\">" + Regex.Escape(Messages.Loading) + "</h2>", r.Html);
            });
        }

        [Fact]
        public void ParseChildren_false_control_keeps_its_child_controls()
        {
            WebHost.Test(() =>
            {
                GenericContainer c = null;
                Response r = WebHost.Get(new TestPage(p => c = Instantiate(p)));

                HelpBox help = c.GetControl<HelpBox>("help", true);
                // The help box must keep exactly two children, a LiteralControl followed by a
                // Literal.
                Assert.Equal(new[] { typeof(LiteralControl), typeof(Literal) }, help.Controls.Cast<Control>().Select(x => x.GetType()));
                Assert.Matches("<div id=\"t_help_cnt\"[^>]*>\\s*Some <b>help</b>: inside\\s*</div>", r.Html);
            });
        }

        [Fact]
        public void View_map_takes_the_whole_key_then_its_first_part_then_the_layout_template()
        {
            WebHost.Test(() =>
            {
                Response r = WebHost.Get(new TestPage(p =>
                {
                    // Expected views in order: "list|detail" hits its own view, "list|other" falls
                    // back to its first part "list", "list" hits "list", and "other|list" and the
                    // empty key fall back to the layout template, so "other|list" does not fall to
                    // its second part.
                    foreach (string key in new[] { "list|detail", "list|other", "list", "other|list", string.Empty })
                    {
                        GenericContainer c = new GenericContainer();
                        // One container per key, appended in order, so the view spans appear in
                        // key order.
                        ControlUtils.GetTemplate(null, null, typeof(BackendBreadcrumb), null, typeof(GenericContainer), key).InstantiateIn(c);
                        p.Form.Controls.Add(c);
                    }
                }));

                // "list" maps to an .ascx (loaded as a user control), the others to .htm files (parsed).
                Assert.Equal(new[] { "list and detail", "list", "list", "layout", "layout" },
                    Regex.Matches(r.Html, "<span class=\"view\">([^<]*)</span>").Cast<Match>().Select(m => m.Groups[1].Value));
            });
        }

        [Fact]
        public void GetTemplate_throws_for_a_missing_file_and_an_empty_or_unknown_template()
        {
            // Runs the checks with HttpContext.Current set to a GET of Default.aspx, outside any
            // page lifecycle.
            WebHost.Test(() => WebHost.Run("/Default.aspx", ctx =>
            {
                Type assembly = typeof(BackendBreadcrumb);
                // The missing file only has to be named in the message; the empty file and the
                // unknown resource must give the exact formatted message.
                Assert.Contains("Missing.htm", Assert.Throws<ArgumentException>(() => ControlUtils.GetTemplate("~/Templates/Parser/Missing.htm", null, assembly)).Message);
                Assert.Equal(string.Format(Messages.InvalidResourceNameOrEmtyTemplate, "~/Templates/Parser/Empty.htm", assembly.Assembly.FullName),
                    Assert.Throws<ArgumentException>(() => ControlUtils.GetTemplate("~/Templates/Parser/Empty.htm", null, assembly)).Message);
                Assert.Equal(string.Format(Messages.InvalidResourceNameOrEmtyTemplate, "No.Such.Template.ascx", assembly.Assembly.FullName),
                    Assert.Throws<ArgumentException>(() => ControlUtils.GetTemplate(null, "No.Such.Template.ascx", assembly)).Message);
                // The six-argument overload must fail with the same message for the unknown
                // resource.
                Assert.Equal(string.Format(Messages.InvalidResourceNameOrEmtyTemplate, "No.Such.Template.ascx", assembly.Assembly.FullName),
                    Assert.Throws<ArgumentException>(() => ControlUtils.GetTemplate(null, "No.Such.Template.ascx", assembly, null, null, null)).Message);
            }));
        }

        /// <summary>
        /// Instantiates the parsed test template, localized by the library's Messages, into a container on the page.
        /// </summary>
        private static GenericContainer Instantiate(TestPage page)
        {
            // "t" becomes the prefix of the rendered client IDs that the first test asserts.
            GenericContainer container = new GenericContainer { ID = "t" };
            ControlUtils.GetTemplate(Parsed, null, typeof(BackendBreadcrumb), typeof(BackendBreadcrumb)).InstantiateIn(container);
            page.Form.Controls.Add(container);
            return container;
        }

        /// <summary>
        /// Data item for the Repeater test; ToString supplies the "#id" text the rendered list
        /// expects after each link.
        /// </summary>
        public class Entry
        {
            public Entry(int id, string title)
            {
                this.Id = id;
                this.Title = title;
            }

            public int Id { get; private set; }

            public string Title { get; private set; }

            public override string ToString()
            {
                return "#" + this.Id;
            }
        }
    }
}

/*
 * These tests exercise the property grid, the property editor dialog, the string and Guid
 * selectors and the spam protector designer. Each one renders pages through an in-process host and
 * then posts back forms whose field names and postback targets are scraped from the rendered HTML
 * with regular expressions. Every request builds a fresh TestPage from the same build action. The
 * designed control is usually assigned only on the first GET, so later requests depend on the
 * control restoring it from saved state. The nested types at the end give the grid and dialog
 * known properties, converters, editors and dependent properties to work on.
 */
namespace Cms.Web.UI.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.Compilation;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Telerik.Cms.Web.UI;
    using Telerik.Cms.Web.UI.SpamProtection.Design;
    using Telerik.Web.UI.SpamProtection;
    using Xunit;

    /// <summary>
    /// Every test body runs inside WebHost.Test. Captured locals carry results from the page's
    /// event handlers back to the assertions, because the page objects themselves are rebuilt on
    /// each request.
    /// </summary>
    public class DesignerTests
    {
        [Fact]
        public void PropertyView_lists_a_pager_and_applies_text_enum_and_colour_edits_that_survive_postbacks()
        {
            WebHost.Test(() =>
            {
                // The build action re-attaches the PropertyChanged handler on every request, so
                // this counter sums changes over all requests until it is reset further down.
                int changes = 0;
                // Captured at PreRender, after posted values have been applied, so the assertions
                // see the edited control and not the one the view held at Load.
                Pager designed = null;
                Action<TestPage> build = p =>
                {
                    PropertyView view = new PropertyView { ID = "view" };
                    p.Form.Controls.Add(view);
                    view.PropertyChanged += (s, e) => changes++;
                    // The designed control is set only on the GET. On each postback the view has
                    // to bring it back itself, which the second postback at the end of this test
                    // checks.
                    if (!p.IsPostBack)
                    {
                        view.DesignedControl = new Pager();
                    }
                    p.PreRendered += (s, e) => designed = (Pager)view.DesignedControl;
                };

                Response r = WebHost.Get(new TestPage(build));
                // One panel per category, the first expanded and starting with the default property; labels
                // keep their text before the help link, whose tooltip holds the description.
                string[] captions = Regex.Matches(r.Html, "class=\"caption\"[^>]*>([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
                Assert.Equal(captions.Distinct(), captions);
                Assert.Contains("Appearance", captions);
                Assert.Matches("id=\"view_pnl0_content\" class=\"content\">\\s*<ol><li class=\"default\"><label id=\"view_lblID\">ID<", r.Html);
                // Only the first panel is open. Every later panel is expected to render its
                // content div with an inline display:none.
                Assert.Contains("id=\"view_pnl1_content\" class=\"content\" style=\"display:none;\"", r.Html);
                Assert.Contains("<label id=\"view_lblLayoutTemplatePath\">LayoutTemplatePath<a id=\"view_linkLayoutTemplatePath\"", r.Html);
                Assert.Contains("The path of the pager's layout template.", r.Html);
                // Captures the hex value that the Red swatch's onclick writes into the BackColor
                // input. Quotes inside the attribute are HTML-encoded as &#39;, so the pattern
                // matches them in that form.
                string red = Regex.Match(r.Html, "title=\"Red\" onclick=\"document.getElementById\\(&#39;view_BackColor&#39;\\).value=&#39;(#[0-9A-F]{6})&#39;").Groups[1].Value;
                // The colours are compared by ToArgb because ColorTranslator.FromHtml returns an
                // unnamed colour, and Color equality would treat it as different from the named
                // Color.Red.
                Assert.Equal(Color.Red.ToArgb(), ColorTranslator.FromHtml(red).ToArgb());

                // BorderStyle is posted as the enum's number: "4" is BorderStyle.Solid (NotSet 0,
                // None 1, Dotted 2, Dashed 3, Solid 4).
                r = WebHost.Post(new TestPage(build), r, new NameValueCollection { { "view$CssClass", "big" }, { "view$BorderStyle", "4" }, { "view$BackColor", red } });
                // Three fields were edited, so exactly one PropertyChanged is expected per edited
                // property.
                Assert.Equal(3, changes);
                Assert.Equal("big", designed.CssClass);
                Assert.Equal(BorderStyle.Solid, designed.BorderStyle);
                Assert.Equal(Color.Red.ToArgb(), designed.BackColor.ToArgb());
                Assert.Contains("value=\"big\" name=\"view$CssClass\"", r.Html);

                changes = 0;
                // A postback with no extra fields must raise no PropertyChanged, and the earlier
                // edits must still hold. This shows the edits were kept in saved state rather than
                // re-read from the form.
                WebHost.Post(new TestPage(build), r, null);
                Assert.Equal(0, changes);
                Assert.Equal("big", designed.CssClass);
                Assert.Equal(BorderStyle.Solid, designed.BorderStyle);
            });
        }

        [Fact]
        public void PropertyView_edits_font_sub_properties_and_the_breadcrumb_leads_back()
        {
            WebHost.Test(() =>
            {
                PropertyView view = null;
                Action<TestPage> build = p =>
                {
                    view = new PropertyView { ID = "view" };
                    p.Form.Controls.Add(view);
                    if (!p.IsPostBack)
                    {
                        view.DesignedControl = new Pager();
                    }
                };

                Response r = WebHost.Get(new TestPage(build));
                // The lazy .*? takes the first __doPostBack target after the Font input, which is
                // the link that drills into Font.
                string edit = Regex.Match(r.Html, "id=\"view_Font\" />.*?__doPostBack\\(&#39;([^&]*)&#39;").Groups[1].Value;
                r = WebHost.Post(new TestPage(build), r, new NameValueCollection { { "__EVENTTARGET", edit }, { "__EVENTARGUMENT", string.Empty } });
                // Drilling in sets PropertyPath to the designed type's name followed by the
                // property, joined with dots.
                Assert.Equal("Pager.Font", view.PropertyPath);
                Assert.Contains("<span class=\"selected\">Font (System.Web.UI.WebControls.FontInfo)</span>", r.Html);
                Assert.Contains("name=\"view$Bold\"", r.Html);
                // While Font is open, the grid shows only FontInfo's members, so top-level fields
                // such as CssClass are expected to be absent.
                Assert.DoesNotContain("name=\"view$CssClass\"", r.Html);

                // Bold is posted as "True", and the change must land on the designed pager's own
                // Font.
                r = WebHost.Post(new TestPage(build), r, new NameValueCollection { { "view$Bold", "True" } });
                Assert.True(((Pager)view.DesignedControl).Font.Bold);

                // The first anchor in the breadcrumb div, labelled Pager, leads back to the root
                // level.
                string root = Regex.Match(r.Html, "<div class=\"breadCrumb\"><a[^>]*__doPostBack\\(&#39;([^&]*)&#39;[^>]*>Pager</a>").Groups[1].Value;
                r = WebHost.Post(new TestPage(build), r, new NameValueCollection { { "__EVENTTARGET", root }, { "__EVENTARGUMENT", string.Empty } });
                Assert.Equal("Pager", view.PropertyPath);
                // Back at the root, the breadcrumb is expected to hold a single link.
                Assert.Matches("<div class=\"breadCrumb\"><a [^>]*>Pager</a></div>", r.Html);
                Assert.Contains("name=\"view$CssClass\"", r.Html);
            });
        }

        [Fact]
        public void PropertyView_keeps_the_saved_values_of_a_control_taken_from_a_page_across_a_postback()
        {
            WebHost.Test(() =>
            {
                PropertyView view = null;
                Action<TestPage> build = p =>
                {
                    view = new PropertyView { ID = "view" };
                    // The designed control is added to a Panel and assigned before the view joins
                    // the form, that is, before the view's init runs.
                    if (!p.IsPostBack)
                    {
                        // A control that sits in a tree is copied, here before the view's init.
                        Panel holder = new Panel();
                        holder.Controls.Add(new KeptPager { Kept = "kept", Shown = "shown" });
                        view.DesignedControl = holder.Controls[0];
                    }
                    // The view is added after DesignedControl was set, which gives the opposite
                    // order to the other tests.
                    p.Form.Controls.Add(view);
                };

                Response r = WebHost.Get(new TestPage(build));
                WebHost.Post(new TestPage(build), r, null);
                KeptPager designed = (KeptPager)view.DesignedControl;
                // Kept is hidden from the standard grid but marked CmsPersistable, and Shown is
                // marked CmsBrowsable. Both must survive the round trip.
                Assert.Equal("kept", designed.Kept);
                Assert.Equal("shown", designed.Shown);
            });
        }

        [Fact]
        public void PropertyView_edits_a_nested_object_in_the_dialog_and_its_breadcrumb_leads_back_a_level()
        {
            WebHost.Test(() =>
            {
                PropertyView view = null;
                Action<TestPage> build = p =>
                {
                    view = new PropertyView { ID = "view" };
                    p.Form.Controls.Add(view);
                    if (!p.IsPostBack)
                    {
                        view.DesignedControl = new BoxedControl();
                    }
                };
                // Posts a click on the first postback link that follows the given pattern in the
                // page's HTML.
                Func<Response, string, NameValueCollection> click = (page, pattern) => new NameValueCollection
                {
                    { "__EVENTTARGET", Regex.Match(page.Html, pattern + ".*?__doPostBack\\(&#39;([^&]*)&#39;").Groups[1].Value },
                    { "__EVENTARGUMENT", string.Empty }
                };

                Response r = WebHost.Get(new TestPage(build));
                // Layout and then Box are drilled into one after the other, each step posting from
                // the previous response.
                r = WebHost.Post(new TestPage(build), r, click(r, "id=\"view_Layout\""));
                r = WebHost.Post(new TestPage(build), r, click(r, "id=\"view_Box\""));
                Assert.Equal("BoxedControl.Layout.Box", view.PropertyPath);

                // The picker of the nested array opens the dialog with the nested object's value.
                r = WebHost.Post(new TestPage(build), r, click(r, "id=\"view_Lines\""));
                // LinesEditor joins the default Lines array {"one","two"} into "one,two". Its text
                // box is found by that value, and its posted name is captured.
                Match text = Regex.Match(r.Html, "<input[^>]*value=\"one,two\"[^>]*name=\"([^\"]*)\"");
                Assert.True(text.Success, r.Html);

                // Submitting sets the array and the enum dependent property, whose drop-down follows by number.
                r = WebHost.Post(new TestPage(build), r, new NameValueCollection
                {
                    { text.Groups[1].Value, "one,two,three" },
                    { "__EVENTTARGET", Regex.Match(r.Html, "id=\"([^\"]*submitButton)\"").Groups[1].Value.Replace('_', '$') },
                    { "__EVENTARGUMENT", string.Empty }
                });
                // Border's options are numbered like the enum (NotSet 0 … Dashed 3). Dashed must
                // be selected because LinesEditor's Value getter writes Dashed into the dependent
                // Border entry when the dialog is submitted.
                Assert.Matches("name=\"view\\$Border\"[^>]*>\\s*<option value=\"0\">NotSet</option>(\\s*<option value=\"\\d\">\\w+</option>){2}\\s*<option selected=\"selected\" value=\"3\">Dashed</option>", r.Html);

                // Three levels down, the breadcrumb of the second level leads back to it.
                r = WebHost.Post(new TestPage(build), r, click(r, "id=\"view_Tags\""));
                // Tags is a plain string array with no editor attribute, so clicking it drills one
                // level deeper rather than opening the dialog.
                Assert.Equal("BoxedControl.Layout.Box.Tags", view.PropertyPath);
                // Captures the postback target of the breadcrumb link labelled Box, the second
                // level below the root.
                string box = Regex.Match(r.Html, "<a[^>]*__doPostBack\\(&#39;([^&]*)&#39;[^>]*>Box</a>").Groups[1].Value;
                r = WebHost.Post(new TestPage(build), r, new NameValueCollection { { "__EVENTTARGET", box }, { "__EVENTARGUMENT", string.Empty } });
                Assert.Equal("BoxedControl.Layout.Box", view.PropertyPath);
                // Back at Box, the Lines field is rendered again, which confirms the grid shows
                // Box's own properties.
                Assert.Contains("name=\"view$Lines\"", r.Html);
            });
        }

        [Fact]
        public void SpamProtectorControlDesigner_shows_a_sample_only_with_a_designed_protector_and_a_template_to_fill()
        {
            WebHost.Test(() =>
            {
                // Its own template file is not on disk: the empty fallback template leaves nothing to fill.
                Response r = WebHost.Get(new TestPage(p =>
                {
                    // A designed protector with captcha enabled is assigned after the designer
                    // joins the form.
                    SpamProtectorControlDesigner designer = new SpamProtectorControlDesigner { ID = "designer" };
                    p.Form.Controls.Add(designer);
                    designer.DesignedControl = new SpamProtector { EnableCaptcha = true };
                }));
                Assert.Equal(200, r.StatusCode);
                // The page is expected to render (status 200) without any captcha handler URL.
                Assert.DoesNotContain("CaptchaImage.axd", r.Html);

                // The host's designer with its template, but no protector to design.
                r = WebHost.Get(new TestPage(p => p.Form.Controls.Add((Control)Activator.CreateInstance(BuildManager.GetType("Example.ExampleSpamProtectorDesigner", true)))));
                Assert.Equal(200, r.StatusCode);
                // The host's template shows its static sample image but still links no real
                // captcha handler.
                Assert.Contains("alt=\"Sample CAPTCHA\"", r.Html);
                Assert.DoesNotContain("CaptchaImage.axd", r.Html);
            });
        }

        [Fact]
        public void PropertyEditorDialog_submit_raises_PropertyChanged_with_the_value_and_dependent_properties_and_cancel_does_not()
        {
            WebHost.Test(() =>
            {
                // Collects every PropertyChanged argument raised across the requests.
                List<PropertyValueChangedEventArgs> raised = new List<PropertyValueChangedEventArgs>();
                Action<TestPage> build = p =>
                {
                    Label target = new Label { ID = "target", CssClass = "warn" };
                    // TypeContainer points at the label, so dependent properties are read from it.
                    // Its CssClass "warn" is expected back in the event.
                    PropertyEditorDialog dialog = new PropertyEditorDialog { ID = "dialog", TypeContainer = target };
                    p.Form.Controls.Add(target);
                    p.Form.Controls.Add(dialog);
                    dialog.PropertyChanged += (s, e) => raised.Add(e);
                    // The dialog is shown from Load and only on the GET. The postbacks rely on the
                    // dialog restoring its editor.
                    p.Loaded += (s, e) =>
                    {
                        if (!p.IsPostBack)
                        {
                            // Arguments are the property name, the editor type's
                            // assembly-qualified name, the starting value and the container
                            // control.
                            dialog.Show("ToolTip", typeof(TextEditor).AssemblyQualifiedName, "old", target);
                        }
                    };
                };

                Response shown = WebHost.Get(new TestPage(build));
                // The editor's text box is found by its starting value "old", and its posted name
                // is captured.
                Match text = Regex.Match(shown.Html, "<input[^>]*value=\"old\"[^>]*name=\"([^\"]*)\"");
                Assert.True(text.Success);
                // Button client ids have '_' replaced by '$' to form the UniqueID posted as
                // __EVENTTARGET.
                string submit = Regex.Match(shown.Html, "id=\"([^\"]*submitButton)\"").Groups[1].Value.Replace('_', '$');
                string cancel = Regex.Match(shown.Html, "id=\"([^\"]*cancelButton)\"").Groups[1].Value.Replace('_', '$');

                Response r = WebHost.Post(new TestPage(build), shown, new NameValueCollection { { text.Groups[1].Value, "new" }, { "__EVENTTARGET", submit }, { "__EVENTARGUMENT", string.Empty } });
                PropertyValueChangedEventArgs args = Assert.Single(raised);
                Assert.Equal("ToolTip", args.PropertyName);
                Assert.Equal("new", args.PropertyValue);
                // TextEditor declares CssClass with a null value. The event is expected to carry
                // it filled from the container.
                Assert.Equal("warn", args.DependentProperties["CssClass"]);
                // After a submit, the dialog is no longer rendered.
                Assert.DoesNotContain("submitButton", r.Html);

                raised.Clear();
                // This posts from the first response, not from r, so the dialog is open again. A
                // cancel must raise nothing even with a changed value in the field.
                r = WebHost.Post(new TestPage(build), shown, new NameValueCollection { { text.Groups[1].Value, "new" }, { "__EVENTTARGET", cancel }, { "__EVENTARGUMENT", string.Empty } });
                Assert.Empty(raised);
                Assert.DoesNotContain("submitButton", r.Html);
            });
        }

        [Fact]
        public void PropertyView_opens_configured_and_attributed_selectors_in_the_dialog_and_applies_what_is_ticked()
        {
            WebHost.Test(() =>
            {
                Control designed = null;
                int changes = 0;
                Action<TestPage> build = p =>
                {
                    PropertyView view = new PropertyView { ID = "view" };
                    p.Form.Controls.Add(view);
                    view.PropertyChanged += (s, e) => changes++;
                    if (!p.IsPostBack)
                    {
                        // The designed type is resolved by name from the site at run time and
                        // created through its parameterless constructor.
                        view.DesignedControl = (Control)Activator.CreateInstance(BuildManager.GetType("Example.CatalogPager", true));
                    }
                    p.PreRendered += (s, e) => designed = view.DesignedControl;
                };
                // Regex.Escape lets callers pass literal HTML text as the anchor for the postback
                // link.
                Func<Response, string, NameValueCollection> click = (page, near) => new NameValueCollection
                {
                    { "__EVENTTARGET", Regex.Match(page.Html, Regex.Escape(near) + ".*?__doPostBack\\(&#39;([^&]*)&#39;").Groups[1].Value },
                    { "__EVENTARGUMENT", string.Empty }
                };

                // The attributed editor (WebEditor) opens; two ticked rows are submitted.
                Response r = WebHost.Get(new TestPage(build));
                // Names has an attributed WebEditor, so clicking it opens that editor in the
                // dialog.
                r = WebHost.Post(new TestPage(build), r, click(r, "id=\"view_Names\""));
                // Each row is a span whose StringValue attribute holds the row's value, wrapping a
                // checkbox. Group 1 is the value and group 2 is the checkbox's posted name.
                MatchCollection rows = Regex.Matches(r.Html, "<span StringValue=\"([^\"]*)\"><input[^>]*name=\"([^\"]*)\"");
                // Choosing the "specific" radio with rows 0 and 3 ticked submits exactly those two
                // rows.
                NameValueCollection fields = new NameValueCollection
                {
                    { Regex.Match(r.Html, "type=\"radio\" name=\"([^\"]*)\" value=\"specific\"").Groups[1].Value, "specific" },
                    { rows[0].Groups[2].Value, "on" },
                    { rows[3].Groups[2].Value, "on" },
                    { "__EVENTTARGET", Regex.Match(r.Html, "id=\"([^\"]*submitButton)\"").Groups[1].Value.Replace('_', '$') },
                    { "__EVENTARGUMENT", string.Empty }
                };
                r = WebHost.Post(new TestPage(build), r, fields);
                Assert.Equal(1, changes);
                // The new value is read through TypeDescriptor because the designed type is only
                // known at run time. It must list the ticked rows in row order.
                Assert.Equal(new[] { rows[0].Groups[1].Value, rows[3].Groups[1].Value }, (string[])TypeDescriptor.GetProperties(designed)["Names"].GetValue(designed));

                // Right after, the configured editor (web.config) opens in its place, and the grid can still
                // drill into Font while it is open.
                r = WebHost.Post(new TestPage(build), r, click(r, "id=\"view_Ids\""));
                // The Ids editor is expected to be a Guid selector whose four rows each carry a
                // ParentID attribute.
                Assert.Equal(4, Regex.Matches(r.Html, "<span ParentID=").Count);
                r = WebHost.Post(new TestPage(build), r, click(r, "id=\"view_Font\""));
                Assert.Contains("name=\"view$Bold\"", r.Html);
                // Drilling into Font leaves the dialog open, and it still shows all four rows.
                Assert.Equal(4, Regex.Matches(r.Html, "<span ParentID=").Count);
            });
        }

        [Fact]
        public void PropertyEditorDialog_throws_PropertyRequiredException_for_a_dependent_property_the_container_lacks()
        {
            WebHost.Test(() =>
            {
                Exception error = null;
                WebHost.Get(new TestPage(p =>
                {
                    PropertyEditorDialog dialog = new PropertyEditorDialog { ID = "dialog" };
                    p.Form.Controls.Add(dialog);
                    p.Loaded += (s, e) =>
                    {
                        // Show is called on a control that is not in the page, with an editor that
                        // declares a dependent property named "Missing".
                        dialog.Show("Text", typeof(MissingDependencyEditor).AssemblyQualifiedName, null, new Label());
                        // The exception is expected when Controls is read, not from Show itself,
                        // so it is recorded around that access.
                        error = Record.Exception(() => dialog.Controls.Count);
                    };
                }));
                Assert.IsType<PropertyEditorDialog.PropertyRequiredException>(error);
                // The message must name the missing property.
                Assert.Contains("Missing", error.Message);
            });
        }

        [Fact]
        public void BaseStringSelector_value_follows_the_checked_rows_and_the_all_switch_clears_it()
        {
            // The initial value is "Events", which the shared helper expects to be the second
            // catalog row.
            WebHost.Test(() => AssertSelector(
                () => new BaseStringSelector { TemplatePath = "~/Templates/Selectors/BaseStringSelectorTemplate.ascx", TypeName = "Example.Catalog", SelectedMethod = "GetEntries", Value = new[] { "Events" } },
                "StringValue",
                (rows, value) => Assert.Equal(new[] { rows[0], rows[2] }, (string[])value)));
        }

        [Fact]
        public void BaseGuidSelector_value_follows_the_checked_rows_and_the_all_switch_clears_it()
        {
            // The Guid rows carry their ids in ParentID attributes. The helper compares them as
            // text and then parses the ticked ones back into Guids here.
            WebHost.Test(() => AssertSelector(
                () => new BaseGuidSelector { TemplatePath = "~/Templates/Selectors/BaseGuidSelectorTemplate.ascx", TypeName = "Example.Catalog", SelectedMethod = "GetEntries", Value = new[] { new Guid("0b6c1f0e-1d1e-4d38-9a55-6f7a35c3e002") } },
                "ParentID",
                (rows, value) => Assert.Equal(new[] { new Guid(rows[0]), new Guid(rows[2]) }, (Guid[])value)));
        }

        /// <summary>
        /// Starts the selector with the second catalog row as its value, ticks rows 1 and 3 (so the second is
        /// dropped), then switches to "all" while ticking row 4. The value is read on every request, before the
        /// rows exist on the first one.
        /// </summary>
        private static void AssertSelector(Func<Control> create, string attribute, Action<string[], object> assertTicked)
        {
            // These locals are written by the page's PreRender handler on each request and read by
            // the assertions after it.
            IWebUITypeEditor selector = null;
            object value = null;
            object cleared = null;
            // A new selector with nothing set reads an empty value before its rows exist.
            Assert.Empty((Array)((IWebUITypeEditor)Activator.CreateInstance(create().GetType())).Value);
            // The control is created and added afresh on every request, the same way each time, so
            // posted data and saved state map onto the same ids.
            Action<TestPage> build = p =>
            {
                Control control = create();
                control.ID = "sel";
                selector = (IWebUITypeEditor)control;
                p.Form.Controls.Add(control);
                // The value is read at PreRender, after postback data has been loaded.
                p.PreRendered += (s, e) =>
                {
                    value = selector.Value;
                    // When the value is non-empty, it is cleared, read back into cleared, and then
                    // restored. This checks that a value set while rows exist is read as set
                    // without changing what the page keeps.
                    if (((Array)value).Length > 0)
                    {
                        // A value set while the old rows exist is read back as set, then restored.
                        selector.Value = Array.CreateInstance(value.GetType().GetElementType(), 0);
                        cleared = selector.Value;
                        selector.Value = value;
                    }
                };
            };

            Response r = WebHost.Get(new TestPage(build));
            // Each match is one catalog row, giving its value attribute and its checkbox's posted
            // name. The catalog is expected to have four rows.
            MatchCollection rows = Regex.Matches(r.Html, "<span " + attribute + "=\"([^\"]*)\"><input[^>]*name=\"([^\"]*)\"");
            Assert.Equal(4, rows.Count);
            string[] values = rows.Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            // Values are compared as text so the check works for both string and Guid arrays. Only
            // the second row is set at the start.
            Assert.Equal(new[] { values[1] }, ((Array)value).Cast<object>().Select(v => v.ToString()));
            // The "specific" radio is rendered checked because the selector starts with a value.
            // Its name is captured for the posts that follow.
            string list = Regex.Match(r.Html, "type=\"radio\" name=\"([^\"]*)\" value=\"specific\" checked=\"checked\"").Groups[1].Value;
            Assert.NotEmpty(list);

            // Ticking rows 1 and 3 (indexes 0 and 2) drops the initial second row from the value.
            r = WebHost.Post(new TestPage(build), r, new NameValueCollection { { list, "specific" }, { rows[0].Groups[2].Value, "on" }, { rows[2].Groups[2].Value, "on" } });
            assertTicked(values, value);
            // cleared was read after setting an empty array in the previous PreRender, so it must
            // be empty.
            Assert.Empty((Array)cleared);

            // With "all" chosen, the ticked rows 1 and 4 are ignored and the value is empty. The
            // row panel is then rendered with the aspNetDisabled class.
            r = WebHost.Post(new TestPage(build), r, new NameValueCollection { { list, "all" }, { rows[0].Groups[2].Value, "on" }, { rows[3].Groups[2].Value, "on" } });
            Assert.Empty((Array)value);
            Assert.Contains("aspNetDisabled", Regex.Match(r.Html, "<div id=\"[^\"]*repeaterPanel\"[^>]*>").Value);
        }

        /// <summary>
        /// A pager with a persistable hidden property, a property only the CMS browses, and an
        /// expandable property that is never saved.
        /// </summary>
        public class KeptPager : Pager
        {
            /// <summary>
            /// Hidden from the standard browsable view but marked to be persisted by the CMS.
            /// </summary>
            [Browsable(false), CmsPersistable(true)]
            public string Kept { get; set; }

            /// <summary>
            /// Hidden from the standard browsable view but marked as browsable for the CMS.
            /// </summary>
            [Browsable(false), CmsBrowsable(true)]
            public string Shown { get; set; }

            /// <summary>
            /// An array property with an expandable converter that can only read text.
            /// </summary>
            [TypeConverter(typeof(ReadOnlyExpandableConverter))]
            public Unit[] Sizes { get; set; }
        }

        /// <summary>
        /// An expandable converter that reads text but writes none.
        /// </summary>
        public class ReadOnlyExpandableConverter : ExpandableObjectConverter
        {
            /// <summary>
            /// Text is the only source type it accepts.
            /// </summary>
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string);
            }

            /// <summary>
            /// Returns false for every destination type, including string.
            /// </summary>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return false;
            }
        }

        /// <summary>
        /// A control with settings two levels down: Layout.Box.
        /// </summary>
        public class BoxedControl : WebControl
        {
            /// <summary>
            /// Layout has no setter, so any edit must change this one instance in place.
            /// </summary>
            private readonly BoxLayout layout = new BoxLayout();

            public BoxLayout Layout
            {
                get { return this.layout; }
            }
        }

        /// <summary>
        /// The expandable converter is what lets the grid drill into Layout and, through Box, into
        /// Box.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class BoxLayout
        {
            private readonly Box box = new Box();

            public Box Box
            {
                get { return this.box; }
            }
        }

        /// <summary>
        /// Lines is edited in the dialog by LinesEditor; Tags can be drilled into.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class Box
        {
            /// <summary>
            /// The defaults give the "one,two" text the dialog test looks for, and one tag to drill
            /// into. Border stays at NotSet (0).
            /// </summary>
            public Box()
            {
                this.Lines = new[] { "one", "two" };
                this.Tags = new[] { "tag" };
            }

            /// <summary>
            /// The editor is named by assembly-qualified type name. The '+' joins the nested class
            /// to DesignerTests.
            /// </summary>
            [WebEditor("Cms.Web.UI.Tests.DesignerTests+LinesEditor, Cms.Web.UI.Tests")]
            public string[] Lines { get; set; }

            public string[] Tags { get; set; }

            public BorderStyle Border { get; set; }
        }

        /// <summary>
        /// Edits a string array as comma-separated text and sets the container's Border to Dashed.
        /// </summary>
        public class LinesEditor : WebUITypeEditor<string[]>, IControlPropertyEditor
        {
            /// <summary>
            /// One text box holds the whole array as comma-separated text.
            /// </summary>
            private readonly TextBox text = new TextBox { ID = "text" };

            public LinesEditor()
            {
                // Border is declared with a null placeholder. The getter replaces it when the
                // value is read.
                this.DependentProperties = new Dictionary<string, object> { { "Border", null } };
            }

            public IDictionary<string, object> DependentProperties { get; private set; }

            public override string[] Value
            {
                get
                {
                    // Reading Value also sets Border to Dashed, so every read that takes the array
                    // also carries the dependent value.
                    this.DependentProperties["Border"] = BorderStyle.Dashed;
                    // Splits on commas. Empty text yields a one-element array holding an empty
                    // string.
                    return this.text.Text.Split(',');
                }
                set { this.text.Text = string.Join(",", value); }
            }

            /// <summary>
            /// The text box joins the tree only here, at child-control creation.
            /// </summary>
            protected override void CreateChildControls()
            {
                this.Controls.Add(this.text);
            }
        }

        /// <summary>
        /// A text editor that needs the container's CssClass.
        /// </summary>
        public class TextEditor : WebUITypeEditor<string>, IControlPropertyEditor
        {
            private readonly TextBox text = new TextBox { ID = "text" };

            public TextEditor()
            {
                // The constructor calls the virtual DependencyName, so a subclass's override is
                // already in effect when the dictionary is built. MissingDependencyEditor relies
                // on this.
                this.DependentProperties = new Dictionary<string, object> { { this.DependencyName, null } };
            }

            public IDictionary<string, object> DependentProperties { get; private set; }

            public override string Value
            {
                get { return this.text.Text; }
                set { this.text.Text = value; }
            }

            /// <summary>
            /// Names the one dependent property this editor asks for from the container.
            /// </summary>
            protected virtual string DependencyName
            {
                get { return "CssClass"; }
            }

            protected override void CreateChildControls()
            {
                this.Controls.Add(this.text);
            }
        }

        /// <summary>
        /// An editor that needs a property no control has.
        /// </summary>
        public class MissingDependencyEditor : TextEditor
        {
            /// <summary>
            /// Returns a name that the Label container does not have, so the dialog is expected to
            /// throw.
            /// </summary>
            protected override string DependencyName
            {
                get { return "Missing"; }
            }
        }
    }
}

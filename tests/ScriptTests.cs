/*
 * Exercises the CMS UI controls that emit client script by building pages in WebHost, rendering or
 * posting them back, and asserting on the markup. Each test gives TestPage a builder delegate that
 * adds controls and hooks page events. Tests that post back reuse the same delegate, so the second
 * request rebuilds the same control tree before WebHost.Post sends it against the earlier
 * Response. The helpers check script references: Served requests every WebResource.axd or
 * ScriptResource.axd URL found in the markup through the matching handler, and Begins compares
 * each answer with a resource read by Embedded. Render writes a lone control to a string outside
 * any page.
 */
namespace Cms.Web.UI.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.Handlers;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Telerik.Cms.Web.UI;
    using Xunit;

    public class ScriptTests
    {
        [Fact]
        public void HelpBoxes_and_Dialog_render_their_toggles_and_get_common_and_Dialog_scripts()
        {
            WebHost.Test(() =>
            {
                Response r = WebHost.Get(new TestPage(p =>
                {
                    // HelpBox content becomes a hidden div whose client id is the control id plus
                    // "_cnt", here hb_cnt, as the first two assertions expect.
                    HelpBox box = new HelpBox { ID = "hb" };
                    box.Controls.Add(new LiteralControl("Box help"));
                    // TargetID "name" points at the TextBox added below; the assertion expects it
                    // both as the label's for attribute and as the second toglehelpbox argument.
                    LabelHelpBox label = new LabelHelpBox { ID = "lhb", Text = "Name", TargetID = "name" };
                    label.Controls.Add(new LiteralControl("Label help"));
                    Dialog dialog = new Dialog { ID = "dlg", Text = "Title" };
                    dialog.Controls.Add(new LiteralControl("Dialog body"));
                    p.Form.Controls.Add(box);
                    p.Form.Controls.Add(label);
                    p.Form.Controls.Add(new TextBox { ID = "name" });
                    p.Form.Controls.Add(dialog);
                    // The UserControl is a naming container, so this second Dialog with the same
                    // ID "dlg" gets the client id uc_dlg and does not clash with the first; both
                    // registrations are asserted.
                    UserControl user = new UserControl { ID = "uc" };
                    user.Controls.Add(new Dialog { ID = "dlg", Text = "Other" });
                    p.Form.Controls.Add(user);
                }));
                // The assertions are written against entity-decoded markup, so quotes and the
                // non-breaking space after "Name" (U+00A0) compare as plain characters.
                string html = HttpUtility.HtmlDecode(r.Html);

                Assert.Contains("<a id=\"hb\" href=\"javascript:toglehelpbox('hb_cnt')\"", html);
                Assert.Matches("<div id=\"hb_cnt\" onclick=\"javascript:needToConfirm = false; toglehelpbox\\('hb_cnt'\\)\" style=\"display:none;\">\\s*Box help", html);
                Assert.Contains("<label for=\"name\">Name\u00a0<a id=\"lhb\" href=\"#\" onclick=\"toglehelpbox('lhb_cnt', 'name'); return false;\"", html);
                Assert.Matches("id=\"lhb_cnt\"[^>]*display:none;\">\\s*Label help", html);
                Assert.Contains("function toglehelpbox(helpBoxId) ", html);
                Assert.Contains("function toglehelpbox(helpBoxId, formFieldId) ", html);
                Assert.Matches("<div id=\"dlg\" class=\"Dialog\" style=\"display:none;position:absolute;\">\\s*<div class=\"DialogTitle\">\\s*Title\\s*</div><div>\\s*Dialog body", html);
                Assert.Contains("DialogManager.GetInstance().AddDialog(new DialogWindow('dlg'));", html);
                Assert.Contains("DialogManager.GetInstance().AddDialog(new DialogWindow('uc_dlg'));", html);

                // Served gets the raw markup, not the decoded copy, because it decodes each URL
                // itself before requesting it.
                List<byte[]> served = Served(r.Html);
                Assert.Contains(served, b => Begins(b, "common.js"));
                Assert.Contains(served, b => Begins(b, "Dialog.js"));
            });
        }

        [Fact]
        public void MessageControl_shows_a_message_that_fades_and_hides_itself_when_empty()
        {
            WebHost.Test(() =>
            {
                // One builder serves both the GET and the postback, so both requests create the
                // two controls with the same IDs in the same order.
                Action<TestPage> build = p =>
                {
                    MessageControl empty = new MessageControl { ID = "empty" };
                    MessageControl message = new MessageControl { ID = "msg", Mode = MessageMode.Error };
                    p.Form.Controls.Add(empty);
                    p.Form.Controls.Add(message);
                    // The text is set only on the first request; the postback leaves it unset,
                    // which is what the later assertions check.
                    p.Loaded += (s, e) =>
                    {
                        if (!p.IsPostBack)
                        {
                            message.Message = "Failed";
                        }
                    };
                };
                Response r = WebHost.Get(new TestPage(build));

                // Mode Error gives class "error" and the dark red background, while the empty
                // control renders nothing, not even its id.
                Assert.Matches("<div id=\"msg\" class=\"error\" style=\"background: #770000\">\\s*<span[^>]*>Failed</span>", r.Html);
                Assert.DoesNotContain("id=\"empty\"", r.Html);
                Assert.Contains("setTimeout(\"FadeFromYellow('msg', 255, 0, 0)\", 750);", r.Html);
                Assert.Contains(Served(r.Html), b => Begins(b, "fadeFromYellow.js"));

                // The message is not kept across a postback: with no text set again the control hides.
                Response post = WebHost.Post(new TestPage(build), r, null);
                Assert.DoesNotContain("id=\"msg\"", post.Html);
                Assert.DoesNotContain("FadeFromYellow(", post.Html);
            });
        }

        [Fact]
        public void MonitorChanges_registers_the_unload_check_the_changes_flag_and_the_bypasses()
        {
            WebHost.Test(() =>
            {
                Action<TestPage> build = p =>
                {
                    LinkButton bypass = new LinkButton { ID = "bypass", Text = "Go", OnClientClick = "go();" };
                    p.Form.Controls.Add(bypass);
                    p.Form.Controls.Add(new TextBox { ID = "title" });
                    // Both registration calls run on Load for every request, GET or postback, so
                    // the postback markup is produced by the same calls.
                    p.Loaded += (s, e) =>
                    {
                        MonitorChanges.AssignCheckChangesScript(p, "Unsaved changes aren't kept");
                        MonitorChanges.BypassButtons(bypass);
                    };
                };
                Response r = WebHost.Get(new TestPage(build));

                Assert.Contains("var unsavedChanges = false;", r.Html);
                Assert.Contains("window.onbeforeunload = confirmC;", r.Html);
                Assert.Contains("if (!checkValues())\n\t\treturn confirmCloseChangesLocked('Unsaved changes aren\\u0027t kept', '', false);", r.Html.Replace("\r\n", "\n"));
                Assert.Contains("needToConfirm=false;", r.Html);
                // The existing OnClientClick "go();" is kept in front and the bypass statement is
                // appended after it.
                Assert.Matches("<a [^>]*onclick=\"go\\(\\);javascript:needToConfirm = false;\"", r.Html);
                Assert.Contains(Served(r.Html), b => Begins(b, "monitorChanges.js"));

                // After a postback the page starts with unsaved changes.
                Response post = WebHost.Post(new TestPage(build), r, null);
                Assert.Contains("var unsavedChanges = true;", post.Html);

                // A locked page always asks, and a posting control with an AJAX call also clears callAjaxFunc.
                Response locked = WebHost.Get(new TestPage(p => p.Loaded += (s, e) =>
                    MonitorChanges.AssignLockedPagesScript(p, false, true, "Unsaved", "Locked")));
                // Here the messages are double-quoted, unlike the single-quoted call
                // AssignCheckChangesScript produces, and the third argument is true.
                Assert.Contains("return confirmCloseChangesLocked(\"Unsaved\", \"Locked\", true);", locked.Html);
                Assert.Contains("callAjaxFunc=false;needToConfirm=false;", locked.Html);
            });
        }

        [Fact]
        public void FormItemHelp_and_LabelToolTip_render_their_help()
        {
            WebHost.Test(() =>
            {
                Response r = WebHost.Get(new TestPage(p =>
                {
                    p.Form.Controls.Add(new FormItemHelp { ID = "fih", Text = "Item help", ItemFireMode = FormItemHelp.FireMode.OnClick });
                    p.Form.Controls.Add(new LabelToolTip { ID = "tt", ToolTipTitle = "Tip title", ToolTipText = "Tip text" });
                }));
                string html = HttpUtility.HtmlDecode(r.Html);

                // The pattern captures the help image URL; both the wrapper div and the img carry
                // the control id fih, and the text div is "txt_" plus that id.
                Match help = Regex.Match(html, "<div id=\"fih\">\\s*<img id=\"fih\" class=\"\" src=\"([^\"]*)\" onClick=\"return escape\\('txt_fih'\\)\" />\\s*<div id=\"txt_fih\" class=\"inv\">\\s*Item help\\s*</div>\\s*</div>");
                Assert.True(help.Success, html);
                // The captured URL is fetched through AssemblyResourceLoader, the WebResource.axd
                // handler, to prove it serves the embedded Help.gif as image/gif.
                Response image = WebHost.Get(new AssemblyResourceLoader(), help.Groups[1].Value);
                Assert.Equal(Embedded("Images.Help.gif"), image.Body);
                Assert.Equal("image/gif", image.ContentType);
                // telerik_help.js is referenced by a fixed application path, not through a
                // resource handler.
                Assert.Contains("<script type=\"text/javascript\" src=\"/RadControls/UtilControls/telerik_help.js\"></script>", html);

                Assert.Contains("<a id=\"tt_helpLink\" href=\"#\" onclick=\"return false;\"", html);
                Assert.Contains("Tip title", html);
                Assert.Contains("Tip text", html);
            });
        }

        [Fact]
        public void File_links_put_their_tags_into_the_head_or_write_them_inline_without_a_page()
        {
            WebHost.Test(() =>
            {
                Response r = WebHost.Get(new TestPage(p =>
                {
                    p.Form.Controls.Add(new CssFileLink { ID = "css", FileName = "~/Scripts.css", Media = "print" });
                    p.Form.Controls.Add(new CssFileLink { ID = "imp", FileName = "~/Scripts.css", CssTagName = CssFileLink.TagNames.Import });
                    p.Form.Controls.Add(new JsFileLink { ID = "jq", ScriptType = JsFileLink.JavaScriptType.jQuery });
                    p.Form.Controls.Add(new JsFileLink { ID = "own", EmbeddedFileName = "Telerik.Cms.Web.UI.Resources.common.js" });
                }));
                // Only the part before </head> is checked, so these assertions prove the tags were
                // placed in the head although the controls sit in the form.
                string head = r.Html.Substring(0, r.Html.IndexOf("</head>", StringComparison.Ordinal));

                Assert.Contains("<link href=\"/Scripts.css\" type=\"text/css\" rel=\"stylesheet\" media=\"print\"", head);
                Assert.Matches("<style [^>]*>@import url\\(\"/Scripts.css\"\\);</style>", head);
                List<byte[]> served = Served(head);
                // Exactly two handler URLs are in the head, the jQuery script and the embedded
                // common.js; the CSS link and the @import do not go through a handler.
                Assert.Equal(2, served.Count);
                Assert.Contains(served, b => Begins(b, "jquery_1_3_1_min.js"));
                Assert.Contains(served, b => Begins(b, "common.js"));

                // WebHost.Run sets up a request for /Default.aspx with no page, so the links have
                // no head to reach and render their tags in place.
                WebHost.Run("/Default.aspx", c =>
                {
                    string css = Render(new CssFileLink { FileName = "~/Scripts.css", CssTagName = CssFileLink.TagNames.Import });
                    Assert.Equal("<style type=\"text/css\">@import url(\"/Scripts.css\");</style>", css);
                    string js = Render(new JsFileLink { ScriptType = JsFileLink.JavaScriptType.prototype });
                    Match src = Regex.Match(js, "^<script type=\"text/javascript\" src=\"(/WebResource.axd\\?[^\"]*)\"></script>$");
                    Assert.True(src.Success, js);
                    // The inline script tag carries exactly one handler URL, and what it serves
                    // equals the embedded prototype file byte for byte.
                    Assert.Equal(Embedded("prototype_1_6_0_3.js"), Served(js).Single());
                });
            });
        }

        [Fact]
        public void ValueSelector_registers_its_behaviour_and_reads_the_posted_json_array_into_SelectedValues()
        {
            WebHost.Test(() =>
            {
                List<int> selected = null;
                int changed = 0;
                Action<TestPage> build = p =>
                {
                    // WebServiceType is the test class itself; its full name appears as
                    // serviceProxy in the $create call.
                    ValueSelector<int> selector = new ValueSelector<int>
                    {
                        ID = "vs",
                        TemplatePath = "~/Templates/ValueSelector.ascx",
                        WebServicePath = "~/ValueSelectorService.asmx",
                        WebServiceType = typeof(ScriptTests),
                        SelectorTarget = "Months",
                        LoadCount = 5
                    };
                    selector.Changed += (s, e) => changed++;
                    p.AppRelativeVirtualPath = "~/Scripts.aspx";
                    // ASP.NET AJAX script controls need a ScriptManager on the page to register
                    // their $create calls.
                    p.Form.Controls.Add(new ScriptManager { ID = "sm" });
                    p.Form.Controls.Add(selector);
                    // SelectedValues is copied at PreRender, after postback data has been loaded
                    // and Changed raised, so it reflects what the request posted.
                    p.PreRendered += (s, e) => selected = new List<int>(selector.SelectedValues);
                };
                Response r = WebHost.Get(new TestPage(build));

                Assert.Contains("$create(TelerikCmsWebUI.ValueSelector, {", r.Html);
                // The client id vs_ctl00_selectedValues is the posted name vs$ctl00$selectedValues
                // with each $ turned into _.
                Assert.Contains("\"selectedValuesId\":\"vs_ctl00_selectedValues\"", r.Html);
                Assert.Contains("\"selectedMode\":0", r.Html);
                Assert.Contains("\"serviceProxy\":Cms.Web.UI.Tests.ScriptTests}", r.Html);
                Assert.Contains("src=\"ValueSelectorService.asmx/js", r.Html);
                Assert.Contains(Served(r.Html), b => Begins(b, "TelerikCmsWebUI.js"));
                // On the first GET nothing is selected, the mode is 0 and Changed has not fired.
                Assert.Empty(selected);
                Assert.Equal(0, changed);

                // The client checks 'specific items' and writes the checked values into the hidden field.
                Response post = WebHost.Post(new TestPage(build), r, new NameValueCollection
                {
                    { "vs$ctl00$ctl00$mode", "selectSpecificItems" },
                    { "vs$ctl00$selectedValues", "[\"3\",\"7\"]" }
                });
                // The posted JSON array of strings ["3","7"] is read as the ints 3 and 7; this
                // postback alters both the mode and the hidden field, Changed counts 2, and
                // selectedMode turns to 1.
                Assert.Equal(new[] { 3, 7 }, selected);
                Assert.Equal(2, changed);
                Assert.Contains("\"selectedMode\":1", post.Html);
                Assert.Matches("id=\"vs_ctl00_ctl00_selectSpecificItems\"[^>]*checked=\"checked\"", post.Html);

                // A postback that leaves the hidden field as rendered keeps the values.
                post = WebHost.Post(new TestPage(build), post, new NameValueCollection { { "vs$ctl00$ctl00$mode", "selectSpecificItems" } });
                Assert.Equal(new[] { 3, 7 }, selected);
                Assert.Contains("\"selectedMode\":1", post.Html);
            });
        }

        /// <summary>
        /// The bytes of an embedded resource of the library, by its name after "Resources.".
        /// </summary>
        private static byte[] Embedded(string name)
        {
            // GetManifestResourceStream returns null for an unknown name, so a misspelled name
            // fails at CopyTo. Example: "Images.Help.gif" reads
            // "Telerik.Cms.Web.UI.Resources.Images.Help.gif".
            using (Stream stream = typeof(HelpBox).Assembly.GetManifestResourceStream("Telerik.Cms.Web.UI.Resources." + name))
            using (MemoryStream copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        /// <summary>
        /// True when the body starts with the embedded resource (ScriptResource.axd appends a load notification).
        /// </summary>
        private static bool Begins(byte[] body, string name)
        {
            byte[] expected = Embedded(name);
            // A body shorter than the resource fails the length check; otherwise only the first
            // expected.Length bytes are compared, so trailing bytes are ignored.
            return body.Length >= expected.Length && body.Take(expected.Length).SequenceEqual(expected);
        }

        /// <summary>
        /// What the WebResource.axd and ScriptResource.axd handlers answer for each such URL in the markup.
        /// </summary>
        private static List<byte[]> Served(string html)
        {
            List<byte[]> bodies = new List<byte[]>();
            // Group 1 is the path with its query and is what gets requested; group 2 picks the
            // handler, AssemblyResourceLoader for WebResource and ScriptResourceHandler for
            // ScriptResource.
            foreach (Match url in Regex.Matches(html, "src=\"(/(WebResource|ScriptResource)\\.axd\\?[^\"]*)\""))
            {
                IHttpHandler handler = url.Groups[2].Value == "WebResource" ? (IHttpHandler)new AssemblyResourceLoader() : new ScriptResourceHandler();
                try
                {
                    // The URL comes from attribute markup, so it is entity-decoded before being
                    // requested.
                    bodies.Add(WebHost.Get(handler, HttpUtility.HtmlDecode(url.Groups[1].Value)).Body);
                }
                catch (HttpException ex)
                {
                    // The two library names MessageControl registers are not embedded: they answer 404.
                    Assert.Equal(404, ex.GetHttpCode());
                }
            }
            return bodies;
        }

        private static string Render(Control control)
        {
            StringWriter text = new StringWriter();
            // RenderControl is called directly, without a page lifecycle, and the writer's text is
            // returned as it stands.
            control.RenderControl(new HtmlTextWriter(text));
            return text.ToString();
        }
    }
}

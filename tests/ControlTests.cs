/*
 * Runs the example pages and some hand-built test pages through a hosted ASP.NET pipeline and
 * checks the rendered HTML of each response. Every test runs inside WebHost.Test. Serve fetches a
 * page, or, given an earlier response and form fields, sends the next request as a postback of
 * that page. View state and postback events therefore carry over from one request to the next.
 * Small regex helpers pull timestamps and the captcha guid out of the HTML so that two responses
 * can be compared. Hand-built TestPage instances add controls in a setup callback and hook the
 * Loaded and PreRendered events to read control state partway through the lifecycle.
 */
namespace Cms.Web.UI.Tests
{
    using System;
    using System.Collections.Specialized;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.Adapters;
    using System.Web.UI.WebControls;
    using Telerik.Cms.Web.UI;
    using Telerik.Cms.Web.UI.Adapters;
    using Xunit;

    /// <summary>
    /// The example pages Cached.aspx and Controls.aspx, served through the whole ASP.NET pipeline of example/
    /// (output cache module, Global.asax, App_Browsers), as the host serves them.
    /// </summary>
    public class ControlTests
    {
        /// <summary>
        /// Requests the output-cached page twice. A repeated cachedTime shows that the second
        /// response came from the cache. The composite control, the user control and the captcha
        /// guid must all differ, which shows that those parts rendered fresh inside the cached
        /// output.
        /// </summary>
        [Fact]
        public void Cached_page_renders_substitution_controls_and_captcha_fresh_while_the_rest_stays_cached()
        {
            WebHost.Test(() =>
            {
                Response first = Serve("/Cached.aspx");
                Response second = Serve("/Cached.aspx");
                Assert.Equal(Field(first, "cachedTime"), Field(second, "cachedTime"));
                Assert.NotEqual(Field(first, "compositeTime"), Field(second, "compositeTime"));
                Assert.NotEqual(Field(first, "userControlTime"), Field(second, "userControlTime"));
                Assert.NotEqual(Captcha(first), Captcha(second));
                // The captcha markup must appear in both responses, the cached one included, with
                // its text box named under the spamProtector naming container.
                foreach (Response response in new[] { first, second })
                {
                    Assert.Contains("id=\"spamProtector\"", response.Html);
                    Assert.Contains("name=\"spamProtector$CaptchaTextBox\"", response.Html);
                }
            });
        }

        [Fact]
        public void ShowHide_links_switch_the_holders_and_raise_Show_and_Hide_with_the_control_command()
        {
            WebHost.Test(() =>
            {
                // The inner Serve is a plain GET, and its response supplies the form state for a
                // postback that clicks hideLink. __EVENTTARGET is the standard ASP.NET field that
                // names the control raising a postback; the ctl00 segments are generated IDs of
                // nested containers.
                Response hidden = Serve("/Controls.aspx", Serve("/Controls.aspx"), "__EVENTTARGET=showHide$ctl00$ctl00$hideLink");
                // After hiding, the Hide event text names the command, the show link replaces the
                // hide link, and the details holder is absent from the markup.
                Assert.Contains("Hide: Toggle/details", hidden.Html);
                Assert.Contains("showHide_ctl00_ctl00_showLink", hidden.Html);
                Assert.DoesNotContain("showHide_ctl00_ctl00_hideLink", hidden.Html);
                Assert.DoesNotContain("id=\"details\"", hidden.Html);

                // Posting from the hidden state through showLink must reverse all four checks.
                Response shown = Serve("/Controls.aspx", hidden, "__EVENTTARGET=showHide$ctl00$ctl00$showLink");
                Assert.Contains("Show: Toggle/details", shown.Html);
                Assert.Contains("showHide_ctl00_ctl00_hideLink", shown.Html);
                Assert.DoesNotContain("showHide_ctl00_ctl00_showLink", shown.Html);
                Assert.Contains("id=\"details\"", shown.Html);
            });
        }

        [Fact]
        public void TemplatedRadioButtonList_binds_templated_items_with_toggle_panels_and_keeps_the_selection_after_postback()
        {
            WebHost.Test(() =>
            {
                Response get = Serve("/Controls.aspx");
                // The backreference \1 requires the ShowDiv argument in onclick to equal the id of
                // the toggle div rendered after the label. This ties each radio to its own panel,
                // and each panel starts hidden.
                Assert.Matches("<div class=\"colours\"><input value=\"0\" type=\"radio\" name=\"colours\" onclick=\"ShowDiv\\(&#39;(colours_\\w+)&#39;\\);\" /><label>Red</label><div id=\"\\1\" style=\"display:none;\">More about this colour</div> \\(item 1\\)", get.Html);
                Assert.Contains("<label>Blue</label>", get.Html);
                Assert.Contains("(item 3)</div>", get.Html);
                // The script array lists one div id per bound item, three here for three colours,
                // before the ShowDiv function.
                Assert.Matches("var divElements = new Array\\('colours_\\w+','colours_\\w+','colours_\\w+'\\);\\s+function ShowDiv", get.Html);
                // Nothing is selected on the first GET, so the reported index is -1.
                Assert.Contains("Selected index: -1", get.Html);

                // Posting colours=1 selects the second item. The next post resends the same choice
                // from the page that already has it checked. Both responses must keep exactly one
                // checked radio, and it must be on Green.
                Response chosen = Serve("/Controls.aspx", get, "colours=1");
                Response again = Serve("/Controls.aspx", chosen, "colours=1");
                foreach (Response post in new[] { chosen, again })
                {
                    Assert.Contains("Selected index: 1", post.Html);
                    Assert.Single(Regex.Matches(post.Html, "checked=\"checked\""));
                    Assert.Matches("value=\"1\" type=\"radio\"[^>]*checked=\"checked\"[^>]*/><label>Green</label>", post.Html);
                }

                // A new choice replaces the one kept from the last postback.
                Response changed = Serve("/Controls.aspx", again, "colours=2");
                Assert.Contains("Selected index: 2", changed.Html);
                Assert.Matches("value=\"2\" type=\"radio\"[^>]*checked=\"checked\"[^>]*/><label>Blue</label>", changed.Html);

                // Bound again with fewer items, the list lists only the new panels and keeps the selection, also
                // over a postback that sends no choice; an index set in code on a postback wins over the posted one.
                int selected = -2;
                // Builds a fresh TestPage for each request. set is the index assigned in code on a
                // postback, and a negative set leaves the postback to the posted data alone. The
                // list starts with SelectedIndex 1 and a toggle template holding one literal.
                Func<int, TestPage> page = set => new TestPage(p =>
                {
                    TemplatedRadioButtonList list = new TemplatedRadioButtonList { ID = "list", SelectedIndex = 1 };
                    list.ToggleTemplate = new CompiledTemplateBuilder(c => c.Controls.Add(new LiteralControl("More")));
                    p.Form.Controls.Add(list);
                    p.Loaded += (s, e) =>
                    {
                        // On the first GET the list is bound twice, first with three items and
                        // then with two, so the checks below can see whether the second binding
                        // replaced the panels of the first.
                        if (!p.IsPostBack)
                        {
                            list.DataSource = new[] { "a", "b", "c" };
                            list.DataBind();
                            list.DataSource = new[] { "a", "b" };
                            list.DataBind();
                        }
                        else if (set >= 0)
                        {
                            // The index is set before binding on a postback, so the test can check
                            // that a value set in code overrides the posted one.
                            list.SelectedIndex = set;
                            list.DataSource = new[] { "a", "b" };
                            list.DataBind();
                        }
                    };
                    // Records the index seen at PreRender on a postback. -2, which is also the
                    // starting value, marks a GET.
                    p.PreRendered += (s, e) => selected = p.IsPostBack ? list.SelectedIndex : -2;
                });
                // The GET must show exactly one checked radio, index 1 from the initializer, and a
                // script naming only two panels, those of the second binding.
                Response rebound = WebHost.Get(page(-1));
                Assert.Single(Regex.Matches(rebound.Html, "checked=\"checked\""));
                Assert.Matches("var divElements = new Array\\('list_\\w+','list_\\w+'\\);", rebound.Html);
                // A postback with no posted fields and no index set in code must keep index 1.
                WebHost.Post(page(-1), rebound, null);
                Assert.Equal(1, selected);
                // This postback sends item 1 while the code sets index 0, and the result is 0.
                WebHost.Post(page(0), rebound, new NameValueCollection { { "list", "1" } });
                Assert.Equal(0, selected);
            });
        }

        [Fact]
        public void OptgroupDropDownList_renders_group_headers_and_keeps_item_attributes_after_postback()
        {
            WebHost.Test(() =>
            {
                // The post button makes a round trip, so the option title attributes are checked
                // after a postback rather than only on the first render.
                Response post = Serve("/Controls.aspx", Serve("/Controls.aspx"), "post=Post+back");
                // Cuts out the inner HTML of the select, drops the closing tag, and strips line
                // breaks with their surrounding whitespace. The comparison then covers only the
                // optgroup and option markup.
                string select = Regex.Match(post.Html, "<select name=\"food\".*?</select>", RegexOptions.Singleline).Value;
                Assert.Equal(
                    "<optgroup label=\"Fruit\"><option value=\"apple\" title=\"crisp\">Apple</option><option value=\"pear\" title=\"soft\">Pear</option></optgroup>"
                    + "<optgroup label=\"Vegetables\"><option value=\"leek\" title=\"long\">Leek</option></optgroup>",
                    Regex.Replace(select.Substring(select.IndexOf('>') + 1).Replace("</select>", string.Empty), "\\s*\n\\s*", string.Empty));
            });
        }

        [Fact]
        public void DateTimeLiteral_renders_its_date_with_the_format_string()
        {
            // The date set on the example page must render through its format string, followed by
            // a newline.
            WebHost.Test(() => Assert.Contains("<h2>DateTimeLiteral</h2>\n21 Jan 2009, 10:30\n", Serve("/Controls.aspx").Html));
        }

        [Fact]
        public void CustomObjectLiteral_converts_its_text_to_the_object_type_and_formats_it()
        {
            WebHost.Test(() =>
            {
                // The example page's number renders with a thousands separator and two decimals.
                Assert.Contains("<h2>CustomObjectLiteral</h2>\n1,234.50\n", Serve("/Controls.aspx").Html);
                // A type outside mscorlib.
                CustomObjectLiteral link = new CustomObjectLiteral { Text = "HTTP://Example.org", FormattedObjectType = typeof(Uri), DataFormatString = "<{0}>" };
                // Renders outside any page. Uri's converter lower-cases the scheme and host and
                // adds the trailing slash, and DataFormatString wraps the result in angle
                // brackets.
                StringWriter text = new StringWriter();
                link.RenderControl(new HtmlTextWriter(text));
                Assert.Equal("<http://example.org/>", text.ToString());
            });
        }

        [Fact]
        public void TextBoxEx_raises_Validate_once_its_posted_text_is_loaded()
        {
            WebHost.Test(() =>
            {
                // The GET leaves the span empty. A postback with name=Ann must fill it, which
                // shows that Validate ran with the posted text.
                Response get = Serve("/Controls.aspx");
                Assert.Contains("<span id=\"validated\"></span>", get.Html);
                Assert.Contains("<span id=\"validated\">Validated: Ann</span>", Serve("/Controls.aspx", get, "name=Ann").Html);
            });
        }

        [Fact]
        public void HintBox_is_the_data_item_container_of_each_bound_hint()
        {
            // The number and text of each hint must come from the bound items, rendered in order.
            WebHost.Test(() => Assert.Contains(
                "<p class=\"hint\">1. Fill in every field.</p><p class=\"hint\">2. Press Post back to send.</p>",
                Serve("/Controls.aspx").Html));
        }

        [Fact]
        public void HyperLinkControlAdapter_mapped_in_App_Browsers_renders_the_image_inside_the_link()
        {
            WebHost.Test(() =>
            {
                // On the example page the adapter puts an image inside the link and copies the
                // link title onto it. The image is served through WebResource.axd, and its d
                // parameter is matched loosely.
                Assert.Matches(
                    "<a id=\"imageLink\" title=\"Back home\" href=\"Default.aspx\"><img title=\"Back home\" src=\"/WebResource.axd\\?d=[^\"]+\" alt=\"Home\" /></a>",
                    Serve("/Controls.aspx").Html);

                // ProbeLink exposes its adapter so the test can check which adapter the browser
                // file assigned on a hand-built page.
                ProbeLink link = null;
                Response page = WebHost.Get(new TestPage(p =>
                {
                    link = new ProbeLink { ID = "link", NavigateUrl = "/Default.aspx", ImageUrl = "/home.gif", Text = "Home" };
                    p.Form.Controls.Add(link);
                    // A plain HyperLink without ImageUrl must still render its text inside the
                    // link.
                    p.Form.Controls.Add(new HyperLink { ID = "plain", NavigateUrl = "/Default.aspx", Text = "Plain" });
                }));
                Assert.IsType<HyperLinkControlAdapter>(link.UsedAdapter);
                Assert.Contains("<a id=\"link\" href=\"/Default.aspx\"><img src=\"/home.gif\" alt=\"Home\" /></a>", page.Html);
                Assert.Contains("<a id=\"plain\" href=\"/Default.aspx\">Plain</a>", page.Html);
            });
        }

        /// <summary>
        /// fields is a query-style string that is parsed into the posted form collection. Any
        /// status other than 200 fails the test and shows the response body as the message.
        /// </summary>
        private static Response Serve(string path, Response previous = null, string fields = null)
        {
            Response response = WebHost.Serve(path, previous, fields == null ? null : HttpUtility.ParseQueryString(fields));
            Assert.True(response.StatusCode == 200, response.Html);
            return response;
        }

        private static string Field(Response response, string id)
        {
            // Returns the digits rendered inside the element with the given id, or an empty string
            // when nothing matches.
            return Regex.Match(response.Html, "id=\"" + id + "\">(\\d+)<").Groups[1].Value;
        }

        private static string Captcha(Response response)
        {
            // Takes the guid query value from the captcha image URL, stopping at a quote or an
            // ampersand.
            return Regex.Match(response.Html, "CaptchaImage\\.axd\\?guid=([^\"&]+)").Groups[1].Value;
        }

        /// <summary>
        /// A HyperLink that tells which adapter the page gave it.
        /// </summary>
        private class ProbeLink : HyperLink
        {
            /// <summary>
            /// Adapter is protected on Control; this property makes it readable from the test.
            /// </summary>
            public ControlAdapter UsedAdapter
            {
                get { return this.Adapter; }
            }
        }
    }
}

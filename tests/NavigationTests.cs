/*
 * These tests cover the navigation controls: the pager, the two breadcrumbs, the wizard and the
 * letter selector. Each one is rendered through the same in-process host, and assertions are made
 * on the scraped HTML. The pager tests check which page numbers appear in its window and compare
 * postback mode with URL mode. Postback clicks are replayed by finding a link's __doPostBack
 * target by its text. The wizard test rebuilds the same four steps on every request and clicks a
 * button by posting the button's name with its text. A stub view model feeds the backend
 * breadcrumb nodes with names, titles, routes and parameter keys.
 */
namespace Cms.Web.UI.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Telerik.Cms.Web.UI;
    using Telerik.Cms.Web.UI.Backend;
    using Telerik.Framework.Web;
    using Xunit;

    /// <summary>
    /// Every page is rebuilt from scratch for each request, and event handlers write into captured
    /// lists that the assertions read afterwards.
    /// </summary>
    public class NavigationTests
    {
        [Fact]
        public void Pager_shows_a_sliding_window_of_pages_and_hides_previous_and_next_at_the_ends()
        {
            WebHost.Test(() =>
            {
                // Near the start the window is anchored at page 1 and its end is exclusive.
                string html = RenderPager(30, 1, false, "/Default.aspx");
                // Nine numbers are shown here against ten in the middle case, because the window
                // starts at page 1 and its end is excluded.
                Assert.Equal("1 2 3 4 5 6 7 8 9", PageNumbers(html));
                Assert.DoesNotContain("PreviousPage", html);
                // The selected page is rendered as an inert javascript:void(0) link carrying the
                // selected CSS class.
                Assert.Matches("<a[^>]*class=\"sf_PagerSelItem\"[^>]*href=\"javascript:void\\(0\\)\"[^>]*>1</a>", html);

                // In the middle it runs from selected - 4 to selected + 5.
                html = RenderPager(30, 12, false, "/Default.aspx");
                // With page 12 selected, the window runs 12 − 4 = 8 through 12 + 5 = 17, which is
                // ten pages.
                Assert.Equal("8 9 10 11 12 13 14 15 16 17", PageNumbers(html));
                Assert.Contains("PreviousPage", html);
                Assert.Contains("NextPage", html);

                // Near the end it holds the last range pages, and on the last page that page is marked.
                html = RenderPager(12, 12, false, "/Default.aspx");
                // With 12 pages and page 12 selected, the window holds the last ten pages, 3 to
                // 12.
                Assert.Equal("3 4 5 6 7 8 9 10 11 12", PageNumbers(html));
                Assert.Matches("class=\"sf_PagerSelItem\"[^>]*>12</a>", html);

                // With fewer pages than the range the window is moved right and stops at the last page.
                html = RenderPager(6, 6, false, "/Default.aspx");
                // With only six pages, every page is shown and Next is hidden, since page 6 is the
                // last.
                Assert.Equal("1 2 3 4 5 6", PageNumbers(html));
                Assert.DoesNotContain("NextPage", html);
            });
        }

        [Fact]
        public void Pager_JumpPage_postback_selects_the_page_and_raises_SelectedPageChanged()
        {
            WebHost.Test(() =>
            {
                List<int> changes = new List<int>();
                Func<TestPage> page = () => new TestPage(p =>
                {
                    // The pager starts on page 1 of 30.
                    Pager pager = NewPager(30, 1, false);
                    pager.SelectedPageChanged += (s, e) => changes.Add(((Pager)s).SelectedPage);
                    p.Form.Controls.Add(pager);
                });
                Response first = WebHost.Get(page());
                // Clicking the link whose text is "3" posts back to the pager.
                Response second = WebHost.Post(page(), first, PostBackTo(first.Html, "3"));

                // One SelectedPageChanged is expected, raised after the pager already reports page
                // 3.
                Assert.Equal(new[] { 3 }, changes);
                Assert.Matches("class=\"sf_PagerSelItem\"[^>]*>3</a>", second.Html);
                Assert.Contains("PreviousPage", second.Html);

                // A pager whose SelectedPage was never assigned starts on page 1, and Next goes to page 2.
                Func<TestPage> unset = () => new TestPage(p =>
                {
                    // SelectedPage is left unassigned here, unlike in NewPager.
                    Pager pager = new Pager { ID = "pager", LayoutTemplatePath = "~/Templates/Pager.ascx", PageCount = 30 };
                    pager.SelectedPageChanged += (s, e) => changes.Add(((Pager)s).SelectedPage);
                    p.Form.Controls.Add(pager);
                });
                first = WebHost.Get(unset());
                Assert.Matches("class=\"sf_PagerSelItem\"[^>]*>1</a>", first.Html);
                // The Next link is found by its literal text, including the » character.
                second = WebHost.Post(unset(), first, PostBackTo(first.Html, "Next »"));
                // The list still holds the 3 from the first pager. The Next click adds 2.
                Assert.Equal(new[] { 3, 2 }, changes);
                Assert.Matches("class=\"sf_PagerSelItem\"[^>]*>2</a>", second.Html);
            });
        }

        [Fact]
        public void Pager_in_URL_mode_links_each_page_with_its_number_and_leaves_the_current_page_inert()
        {
            WebHost.Test(() =>
            {
                // The request URL already carries Page=2 and another parameter. The page links are
                // expected to keep cat=7 and replace only Page.
                string html = RenderPager(5, 2, true, "/List.aspx?cat=7&Page=2");

                // The & in generated hrefs is HTML-encoded as &amp;.
                Assert.Contains("class=\"sf_PagerItem\" href=\"/List.aspx?cat=7&amp;Page=1\">1</a>", html);
                Assert.Matches("class=\"sf_PagerSelItem\" href=\"javascript:void\\(0\\)\">2</a>", html);
                Assert.Contains("href=\"/List.aspx?cat=7&amp;Page=3\">3</a>", html);
                Assert.Matches("id=\"[^\"]*PreviousPage\" href=\"/List.aspx\\?cat=7&amp;Page=1\"", html);
                Assert.Matches("id=\"[^\"]*NextPage\" href=\"/List.aspx\\?cat=7&amp;Page=3\"", html);
                // In URL mode, no link posts back.
                Assert.DoesNotContain("__doPostBack", html);
            });
        }

        [Fact]
        public void Breadcrumb_without_starting_node_hides_the_root_and_the_separator_after_it()
        {
            WebHost.Test(() =>
            {
                // The page is requested at /Navigation.aspx so the breadcrumb has a current node
                // to work from. No starting node is set.
                Response response = WebHost.Get(new TestPage(p => p.Form.Controls.Add(new Breadcrumb
                {
                    ID = "crumbs",
                    PathSeparatorTemplateUrl = "~/Templates/BreadcrumbSeparator.ascx"
                })), "/Navigation.aspx");

                Assert.DoesNotContain(">Home<", response.Html);
                Assert.Contains(">Controls</a>", response.Html);
                // The current node is rendered as a span rather than a link.
                Assert.Matches(">Navigation</span>", response.Html);
                // The separator comes from the user control named by PathSeparatorTemplateUrl.
                Assert.Single(Regex.Matches(response.Html, "class=\"separator\"").Cast<Match>());
            });
        }

        [Fact]
        public void BackendBreadcrumb_links_every_node_but_the_last_and_ignores_repeated_or_untitled_nodes()
        {
            WebHost.Test(() =>
            {
                Response response = WebHost.Get(new TestPage(p =>
                {
                    BackendBreadcrumb crumbs = new BackendBreadcrumb { ID = "crumbs", CurrentItemCssClass = "current" };
                    p.Form.Controls.Add(crumbs);
                    // Modules is added first. Its route is only itself and it has no parameter
                    // key.
                    crumbs.AddBreadcrumbNode(new TestView("Modules", "Modules", null, "Modules"), true);
                    // List carries id=5 and a parent of 3. Its Route also lists Edit, but the
                    // expected link stops at Modules.List.
                    crumbs.AddBreadcrumbNode(new TestView("List", "List", "id", "Modules", "List", "Edit"), true, "5", "3");
                    // This node repeats the name Modules with another title and is expected to add
                    // no link.
                    crumbs.AddBreadcrumbNode(new TestView("Modules", "Again", null, "Modules"), true);
                    // A node with an empty title is expected to be left out.
                    crumbs.AddBreadcrumbNode(new TestView("Untitled", string.Empty, null, "Modules", "Untitled"), true);
                    // Edit is the last node, so it is rendered as the current item without an
                    // href.
                    crumbs.AddBreadcrumbNode(new TestView("Edit", "Edit", "id", "Modules", "List", "Edit"), true, "9", null);
                    // An empty breadcrumb is expected to render only its wrapping div.
                    p.Form.Controls.Add(new BackendBreadcrumb { ID = "empty" });
                }), "/Admin.aspx?x=1");

                string[] links = Regex.Matches(response.Html, "<a[^>]*>[^<]*</a>").Cast<Match>().Select(m => m.Value).ToArray();
                Assert.Equal(3, links.Length);
                // The route parameter is appended to the page's existing query string.
                Assert.Matches("href=\"/Admin.aspx\\?x=1&amp;route=Modules\"[^>]*>Modules<", links[0]);
                // The parameters come from ParameterKey ("id") and ParentIdKey ("parent"), with
                // the values passed to AddBreadcrumbNode.
                Assert.Matches("href=\"/Admin.aspx\\?x=1&amp;route=Modules.List&amp;id=5&amp;parent=3\"[^>]*>List<", links[1]);
                Assert.DoesNotContain("href", links[2]);
                Assert.Matches("class=\"current\"[^>]*>Edit<", links[2]);
                Assert.Contains("<div id=\"empty\">", response.Html);
            });
        }

        [Fact]
        public void CmsWizard_moves_with_Next_Previous_and_Finish_and_offers_no_return_to_a_step_that_forbids_it()
        {
            WebHost.Test(() =>
            {
                List<string> events = new List<string>();
                Func<TestPage> page = () => new TestPage(p =>
                {
                    CmsWizard wizard = new CmsWizard { ID = "wizard" };
                    p.Form.Controls.Add(wizard);
                    wizard.WizardSteps.Add(Step("One", WizardStepType.Auto, true));
                    // Step Two forbids return, which removes Previous from the step after it.
                    wizard.WizardSteps.Add(Step("Two", WizardStepType.Auto, false));
                    wizard.WizardSteps.Add(Step("Three", WizardStepType.Finish, true));
                    // The Complete step is expected to offer no buttons at all.
                    wizard.WizardSteps.Add(Step("Four", WizardStepType.Complete, true));
                    wizard.ActiveStepChanged += (s, e) => events.Add("changed " + ((CmsWizard)s).ActiveStepIndex);
                    wizard.FinishButtonClick += (s, e) => events.Add("finish " + e.CurrentStepIndex);
                });

                Response r = WebHost.Get(page());
                AssertStep(r, "One", "NextButton");
                r = Click(page(), r, "NextButton", "Next");
                AssertStep(r, "Two", "PreviousButton", "NextButton");
                r = Click(page(), r, "PreviousButton", "Previous");
                AssertStep(r, "One", "NextButton");
                // Two Next clicks go from One through Two to Three, each posting from the response
                // before it.
                r = Click(page(), Click(page(), r, "NextButton", "Next"), "NextButton", "Next");
                // Step two does not allow return, so its Finish step offers no Previous.
                AssertStep(r, "Three", "FinishButton");
                r = Click(page(), r, "FinishButton", "Finish");
                AssertStep(r, "Four");

                // Trace: Next → 1, Previous → 0, Next → 1, Next → 2, Finish raised while at index
                // 2, then the move to Complete → 3.
                Assert.Equal(new[] { "changed 1", "changed 0", "changed 1", "changed 2", "finish 2", "changed 3" }, events);
            });
        }

        [Fact]
        public void LetterSelector_click_raises_OnLetterClick_with_the_letter()
        {
            WebHost.Test(() =>
            {
                List<string> clicked = new List<string>();
                Func<TestPage> page = () => new TestPage(p =>
                {
                    // The middle letter is given as " B ", but its link text and the event
                    // argument are both expected to be plain "B".
                    LetterSelector letters = new LetterSelector { ID = "letters", Letters = new[] { "A", " B ", "C" } };
                    letters.OnLetterClick += (s, letter) => clicked.Add(letter);
                    p.Form.Controls.Add(letters);
                });
                Response first = WebHost.Get(page());
                WebHost.Post(page(), first, PostBackTo(first.Html, "B"));

                Assert.Equal(new[] { "B" }, clicked);
            });
        }

        private static Pager NewPager(int pageCount, int selectedPage, bool asUrl)
        {
            return new Pager
            {
                ID = "pager",
                LayoutTemplatePath = "~/Templates/Pager.ascx",
                PageCount = pageCount,
                SelectedPage = selectedPage,
                RenderPageLinkAsUrl = asUrl
            };
        }

        private static string RenderPager(int pageCount, int selectedPage, bool asUrl, string url)
        {
            // The page is fetched at the given URL, which URL mode uses to build its links.
            return WebHost.Get(new TestPage(p => p.Form.Controls.Add(NewPager(pageCount, selectedPage, asUrl))), url).Html;
        }

        /// <summary>
        /// Lists the texts of the page links (SingleItem) in order.
        /// </summary>
        private static string PageNumbers(string html)
        {
            // Matches anchors whose id ends in SingleItem, optionally followed by '_' and digits,
            // and joins their texts with spaces.
            return string.Join(" ", Regex.Matches(html, "SingleItem[_0-9]*\"[^>]*>([^<]*)</a>").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        /// <summary>
        /// Gets the fields of a LinkButton-style postback for the link with the text.
        /// </summary>
        private static NameValueCollection PostBackTo(string html, string text)
        {
            // Matches only postback links with an empty argument. The text is inserted into the
            // pattern unescaped, so callers must pass text that needs no escaping.
            Match link = Regex.Match(html, "__doPostBack\\(&#39;([^&]*)&#39;,&#39;&#39;\\)\"[^>]*>" + text + "</a>");
            Assert.True(link.Success, "no postback link " + text);
            return new NameValueCollection { { "__EVENTTARGET", link.Groups[1].Value }, { "__EVENTARGUMENT", string.Empty } };
        }

        private static CmsWizardStep Step(string text, WizardStepType type, bool allowReturn)
        {
            CmsWizardStep step = new CmsWizardStep { Title = text, StepType = type, AllowReturn = allowReturn };
            step.Controls.Add(new LiteralControl("<p>step " + text + "</p>"));
            return step;
        }

        private static Response Click(TestPage page, Response previous, string button, string text)
        {
            // Posting the button's name with its caption as the value is how a browser reports a
            // submit-button click.
            return WebHost.Post(page, previous, new NameValueCollection { { "wizard$" + button, text } });
        }

        /// <summary>
        /// Asserts the step shown and exactly the buttons offered.
        /// </summary>
        private static void AssertStep(Response response, string step, params string[] buttons)
        {
            // Exactly one step paragraph is expected, the one for the given step.
            Assert.Equal(new[] { "step " + step }, Regex.Matches(response.Html, "<p>(step [^<]*)</p>").Cast<Match>().Select(m => m.Groups[1].Value));
            // The button names must match the expected list exactly and in the order they appear
            // in the page.
            Assert.Equal(buttons, Regex.Matches(response.Html, "name=\"wizard\\$(\\w+Button)\"").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        /// <summary>
        /// A stub view that feeds the breadcrumb a fixed name, title, route and parameter keys.
        /// </summary>
        private sealed class TestView : IViewModeControl
        {
            public TestView(string name, string title, string parameterKey, params string[] route)
            {
                this.Name = name;
                this.Title = title;
                this.ParameterKey = parameterKey;
                // The route array is copied into a new list.
                this.Route = route.ToList();
            }

            public string Name { get; private set; }

            public string Title { get; private set; }

            public IList<string> Route { get; private set; }

            public string ParameterKey { get; private set; }

            /// <summary>
            /// Every view reports the same parent key, which is what produces parent=3 in the List
            /// link.
            /// </summary>
            public string ParentIdKey
            {
                get { return "parent"; }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Framework.Web;

/// <summary>
/// The navigation controls' example page: every event they raise is written to the events label.
/// </summary>
public partial class NavigationPage : Page
{
    /// <summary>
    /// The backend views the trail can show, outermost first.
    /// </summary>
    private static readonly ExampleView[] Views = new ExampleView[]
    {
        new ExampleView("Modules", "Modules", null, "Modules"),
        new ExampleView("Libraries", "Libraries", "library", "Modules", "Libraries"),
        new ExampleView("Item", "Edit item", "item", "Modules", "Libraries", "Item")
    };

    /// <summary>
    /// The item parameter each view's link carries.
    /// </summary>
    private static readonly string[] Parameters = new string[] { null, "images", "photo1" };

    /// <summary>
    /// Sets the letters and the backend trail before the controls build their children: on a postback
    /// loading their view state builds them.
    /// </summary>
    protected void Page_Init(object sender, EventArgs e)
    {
        this.letters.Letters = "A B C D E F G H I J K L M N O P Q R S T U V W X Y Z".Split(' ');
        this.letters.OnLetterClick += this.Letters_LetterClick;

        // The trail ends at the last view of the current route (the whole trail without a route).
        int depth = ControlUtils.ParseRoute(ControlUtils.GetCurrentRoute()).Count;
        if (depth == 0 || depth > Views.Length)
        {
            depth = Views.Length;
        }
        for (int i = 0; i < depth; i++)
        {
            this.backendBreadcrumb.AddBreadcrumbNode(Views[i], true, Parameters[i], null);
        }
    }

    /// <summary>
    /// Switches the pager to URL mode when the request names a page.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        string page = this.Request.QueryString[Telerik.Cms.Web.UI.Pager.PageUrlKey];
        if (!this.IsPostBack && page != null)
        {
            this.pager.RenderPageLinkAsUrl = true;
            this.pager.SelectedPage = int.Parse(page);
        }
    }

    protected void Pager_SelectedPageChanged(object sender, EventArgs e)
    {
        this.events.Text += "Pager: page " + this.pager.SelectedPage + ". ";
    }

    protected void Wizard_ActiveStepChanged(object sender, EventArgs e)
    {
        this.events.Text += "Wizard: step " + (this.wizard.ActiveStepIndex + 1) + ". ";
    }

    protected void Wizard_FinishButtonClick(object sender, WizardNavigationEventArgs e)
    {
        this.events.Text += "Wizard: finished. ";
    }

    private void Letters_LetterClick(object sender, string letter)
    {
        this.events.Text += "Letter: " + letter + ". ";
    }

    /// <summary>
    /// A backend view for the trail: a command name, its title, its route and its parameter key.
    /// </summary>
    private class ExampleView : IViewModeControl
    {
        private readonly string name;
        private readonly string title;
        private readonly string parameterKey;
        private readonly List<string> route;

        public ExampleView(string name, string title, string parameterKey, params string[] route)
        {
            this.name = name;
            this.title = title;
            this.parameterKey = parameterKey;
            this.route = new List<string>(route);
        }

        public string Name { get { return this.name; } }

        public string Title { get { return this.title; } }

        public IList<string> Route { get { return this.route; } }

        public string ParameterKey { get { return this.parameterKey; } }

        public string ParentIdKey { get { return null; } }
    }
}

using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Cms.Web.UI;

/// <summary>
/// One of each remaining control, with the code their jobs need: data for the bound lists and
/// the event handlers.
/// </summary>
public partial class ControlsPage : Page
{
    /// <summary>
    /// Gives the literal its type and the link its image, builds the hint list on every request
    /// and binds the data on the first one.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        this.price.FormattedObjectType = typeof(decimal);
        this.imageLink.ImageUrl = this.ClientScript.GetWebResourceUrl(typeof(HelpBox), "Telerik.Cms.Web.UI.Resources.Images.Help.gif");
        this.BindHints();
        if (!this.IsPostBack)
        {
            this.colours.DataSource = new[] { new { Name = "Red" }, new { Name = "Green" }, new { Name = "Blue" } };
            this.colours.DataBind();

            this.food.AddGroup("Fruit");
            this.AddFood("Apple", "apple", "crisp");
            this.AddFood("Pear", "pear", "soft");
            this.food.AddGroup("Vegetables");
            this.AddFood("Leek", "leek", "long");
        }
    }

    /// <summary>
    /// Shows the index the radio list reports after a postback.
    /// </summary>
    protected void Page_PreRender(object sender, EventArgs e)
    {
        this.selectedColour.Text = "Selected index: " + this.colours.SelectedIndex;
    }

    /// <summary>
    /// Shows or hides the details and reports which event came with what command.
    /// </summary>
    protected void ShowHide_Command(object sender, CommandEventArgs e)
    {
        this.details.Visible = !this.showHide.Visible;
        this.showHideEvent.Text = (this.showHide.Visible ? "Hide: " : "Show: ") + e.CommandName + "/" + e.CommandArgument;
    }

    /// <summary>
    /// Marks each bound radio item with its position.
    /// </summary>
    protected void Colours_ItemDataBound(object sender, RadioButtonItemEventArgs e)
    {
        e.CurrentItem.Controls.Add(new LiteralControl(" (item " + (e.CurrentItem.DataItemIndex + 1) + ")"));
    }

    /// <summary>
    /// Echoes the posted text when the text box raises Validate.
    /// </summary>
    protected void Name_Validate(object sender, EventArgs e)
    {
        this.validated.Text = "Validated: " + this.name.Text;
    }

    private void AddFood(string text, string value, string title)
    {
        ListItem item = new ListItem(text, value);
        item.Attributes["title"] = title;
        this.food.Items.Add(item);
    }

    /// <summary>
    /// A data-bound list of hints: each hint gets a HintBox as its data item container, and the
    /// text inside it is bound to the container's data item.
    /// </summary>
    private void BindHints()
    {
        TextHint[] list = { new TextHint("Fill in every field."), new TextHint("Press Post back to send.") };
        for (int i = 0; i < list.Length; i++)
        {
            HintBox box = new HintBox(i, list[i]);
            Literal text = new Literal();
            text.DataBinding += delegate(object s, EventArgs args)
            {
                Literal literal = (Literal)s;
                HintBox container = (HintBox)literal.NamingContainer;
                literal.Text = "<p class=\"hint\">" + (container.DisplayIndex + 1) + ". " + DataBinder.Eval(DataBinder.GetDataItem(container), "Text") + "</p>";
            };
            box.Controls.Add(text);
            this.hints.Controls.Add(box);
            box.DataBind();
        }
    }

    /// <summary>
    /// A hint with a text to show.
    /// </summary>
    private class TextHint : Hint
    {
        public TextHint(string text)
        {
            this.Text = text;
        }

        public string Text { get; private set; }
    }
}

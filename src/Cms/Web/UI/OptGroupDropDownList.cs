/*
 * Extends the drop-down list so that items flagged with an "optgroup" attribute render as optgroup
 * headers, and the options after each header fall inside that group. AddGroup adds such a flagged
 * item. SaveViewState and LoadViewState carry every item's attributes across postbacks, so the
 * flags survive. RenderContents then reads the flags to decide where groups open and close.
 */
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web;

namespace Telerik.Cms.Web.UI
{
	/// <summary>
	/// A better drop down list control which can show Opt Groups
	/// </summary>
    public class OptgroupDropDownList : DropDownList
    {
        private const string optGroupAttributeKey = "optgroup";

        protected override object SaveViewState()
        {
            // Slot 0 holds the base state. Slot i+1 holds item i's attributes, or stays null when
            // that item has none.
            object[] allStates = new object[Items.Count + 1];
            object baseState = base.SaveViewState();

            allStates[0] = baseState;

            bool itemHasAttributes = false;
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Attributes.Count > 0)
                {
                    itemHasAttributes = true;
                    // Names and values alternate in one flat array. An AddGroup item gives
                    // ["optgroup", "1"].
                    object[] attributeNamesAndValues = new object[Items[i].Attributes.Count * 2];
                    int k = 0;
                    foreach (string attributeName in Items[i].Attributes.Keys)
                    {
                        attributeNamesAndValues[k++] = attributeName;
                        attributeNamesAndValues[k++] = Items[i].Attributes[attributeName];
                    }
                    allStates[i + 1] = attributeNamesAndValues;
                }
            }

            // With no attributes anywhere, only the base state is returned. LoadViewState tells
            // the two shapes apart by whether the state casts to object[].
            return (itemHasAttributes) ? allStates : baseState;
        }
        protected override void LoadViewState(object savedState)
        {
            if (savedState == null) return;

            object[] allStates = savedState as object[];
            if (allStates != null)
            {
                // The base state is loaded first so that the Items collection exists again before
                // attributes are reapplied to it by index.
                base.LoadViewState(allStates[0]);

                for (int i = 1; i < allStates.Length; i++)
                {
                    if (allStates[i] != null)
                    {
                        object[] attributeNamesAndValues = (object[])allStates[i];
                        for (int k = 0; k < attributeNamesAndValues.Length; k += 2)
                        {
                            // Slot i maps back to item i-1. This assumes the items were restored
                            // in the same count and order as they were saved.
                            this.Items[i - 1].Attributes.Add(attributeNamesAndValues[k].ToString(), attributeNamesAndValues[k + 1].ToString());
                        }
                    }
                }
            }
            else
            {
                base.LoadViewState(savedState);
            }
        }

        /// <summary>
        /// Renders the contents of the control to the specified writer. This method is used primarily by control developers.
        /// </summary>
        /// <param name="writer">An <see cref="System.Web.UI.HtmlTextWriter"/> object that represents the output stream to render HTML content on the client.</param>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            int numItems = this.Items.Count;
            if (numItems > 0)
            {
                bool foundSelectedValue = false;
                bool optgroupstarted = false;
                for (int itemCounter = 0; itemCounter < numItems; itemCounter++)
                {
                    ListItem item = this.Items[itemCounter];
                    // Disabled items are skipped entirely, including group headers.
                    if (item.Enabled == true)
                    {
                        // Any non-null value marks a group header. It is written as an optgroup
                        // label rather than as an option, and is never registered for event
                        // validation.
                        if (item.Attributes[optGroupAttributeKey] != null)
                        {
                            // Groups are not nested: each new header closes the previous one.
                            // Items before the first header render outside any group.
                            if (optgroupstarted)
                                writer.WriteEndTag(optGroupAttributeKey);

                            writer.WriteBeginTag(optGroupAttributeKey);
                            writer.WriteAttribute("label", item.Text, true);
                            writer.Write('>');
                            writer.WriteLine();
                            optgroupstarted = true;
                            continue;
                        }
                        writer.WriteBeginTag("option");
                        if (item.Selected)
                        {
                            // A second selected option is handed to VerifyMultiSelect.
                            if (foundSelectedValue)
                            {
                                this.VerifyMultiSelect();
                            }
                            foundSelectedValue = true;
                            writer.WriteAttribute("selected", "selected");
                        }
                        writer.WriteAttribute("value", item.Value, true);
                        if (item.Attributes.Count > 0)
                        {
                            item.Attributes.Render(writer);
                        }
                        if (this.Page != null)
                        {
                            // Each rendered value is registered so that a postback carrying it
                            // passes event validation.
                            this.Page.ClientScript.RegisterForEventValidation(this.UniqueID, item.Value);
                        }
                        writer.Write('>');
                        HttpUtility.HtmlEncode(item.Text, writer);
                        writer.WriteEndTag("option");
                        writer.WriteLine();
                    }
                }
                // Closes the last group, which no later header closed.
                if (optgroupstarted)
                    writer.WriteEndTag(optGroupAttributeKey);

            }
        }

        /// <summary>
        /// Add new group to the dropdown list
        /// </summary>
        /// <param name="text">group text</param>
        public void AddGroup(string text)
        {
            ListItem item = new ListItem();
            item.Text = text;
            // Only the attribute's presence is checked, so the value "1" itself is never read.
            item.Attributes[optGroupAttributeKey] = "1";
            this.Items.Add(item);
        }
    }
}

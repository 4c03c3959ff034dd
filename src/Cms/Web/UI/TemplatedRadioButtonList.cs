/*
 * Renders a data-bound list of radio buttons, one per data item, each followed by a
 * RadioButtonItem container holding the item template, with optional header, footer and per-item
 * header and footer templates placed directly in the list. With a toggle template, each item also
 * gets a hidden div holding that template. Clicking the item's button runs a registered ShowDiv
 * script that hides every listed div and shows that item's div. The selected index lives in
 * ViewState under one key. The SelectedIndex getter reads checked state from the current build's
 * buttons, and CreateChildControls relies on this to carry a posted choice across a rebuild.
 * ItemDataBound is raised after each item is bound, so handlers can fill its controls.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.ComponentModel;

namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// Child controls are built from the data source in CreateChildControls, which the base class
    /// calls both when binding and when recreating the controls on postback.
    /// </summary>
    public class TemplatedRadioButtonList : CompositeDataBoundControl
    {
        #region RadioButtonItem Class

        /// <summary>
        /// Per-item naming container; because it implements IDataItemContainer, bindings inside the
        /// item template resolve Container.DataItem to the data item passed in.
        /// </summary>
        public class RadioButtonItem : Control, IDataItemContainer, INamingContainer
        {
            /// <summary>
            /// Hidden panel holding the toggle template; stays null when no toggle template is set,
            /// which DivClientID reports as an empty string.
            /// </summary>
            private HtmlGenericControl div;
            /// <summary>
            /// The item's radio button, which the list adds to its own Controls; it is kept here
            /// only so the toggle div's onclick handler can be attached to it.
            /// </summary>
            private HtmlInputRadioButton button;
            private object item;
            private int index;
            private ITemplate toggleTemplate;

            public RadioButtonItem(object item, int index, ITemplate toggleTemplate, HtmlInputRadioButton button)
            {
                this.item = item;
                this.index = index;
                this.button = button;

                this.toggleTemplate = toggleTemplate;
            }

            public object DataItem
            {
                get
                {
                    return item;
                }
            }

            public int DataItemIndex
            {
                get
                {
                    return index;
                }
            }

            /// <summary>
            /// Same value as DataItemIndex, the zero-based position of the item in the data source.
            /// </summary>
            public int DisplayIndex
            {
                get
                {
                    return index;
                }
            }

            public string DivClientID 
            {
                get
                {
                    // EnsureChildControls runs CreateChildControls on first use, so reading this
                    // property is what builds the div; the list reads it only after adding the
                    // item to its Controls, so the ClientID carries the item's naming-container
                    // prefix.
                    EnsureChildControls();
                    if (div != null)
                    {
                        return div.ClientID;
                    }
                    return string.Empty;
                }
            }

            protected override void CreateChildControls()
            {
                if (toggleTemplate != null)
                {
                    div = new HtmlGenericControl("div");
                    // Starts hidden; only the ShowDiv script registered by the list in OnPreRender
                    // makes it visible.
                    div.Style.Add(HtmlTextWriterStyle.Display,"none");
                    toggleTemplate.InstantiateIn(div);
                    Controls.Add(div);

                    // The div is added to Controls before its ClientID is read, so the ID written
                    // into the script call matches the rendered element.
                    button.Attributes.Add("onclick", "ShowDiv('" + div.ClientID + "');");
                }                
            }
        }

        #endregion

        #region Static members

        /// <summary>
        /// Key for the ItemDataBound delegate in the control's Events list; being static, every
        /// instance stores its handlers under the same key.
        /// </summary>
        public static object EventItemDataBoundKey = new object();
        
        #endregion

        #region Members

        /// <summary>
        /// Client IDs of the toggle divs, in item order, which OnPreRender writes into the script
        /// array; stays null unless a toggle template is set and at least one item is built.
        /// </summary>
        private List<string> divElements;
        /// <summary>
        /// Buttons of the latest build, in data order; null before the first build, which tells
        /// SelectedIndex to fall back on the cached value.
        /// </summary>
        private List<HtmlInputRadioButton> radioButtons;
        private ITemplate itemTemplate;
        private ITemplate headerTemplate;
        private ITemplate footerTemplate;
        private ITemplate itemHeaderTemplate;
        private ITemplate itemFooterTemplate;
        private ITemplate toggleTemplate;

        #endregion


        #region Properties

        [DefaultValue(null)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [Browsable(false)]
        public ITemplate ItemTemplate
        {
            get
            {
                return itemTemplate;
            }
            set
            {
                itemTemplate = value;
            }
        }

        [Browsable(false)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DefaultValue(null)]
        public ITemplate HeaderTemplate
        {
            get
            {
                return headerTemplate;
            }
            set
            {
                headerTemplate = value;
            }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DefaultValue(null)]
        [Browsable(false)]
        public ITemplate FooterTemplate
        {
            get
            {
                return footerTemplate;
            }
            set
            {
                footerTemplate = value;
            }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DefaultValue(null)]
        [Browsable(false)]
        public ITemplate ItemHeaderTemplate
        {
            get
            {
                return itemHeaderTemplate;
            }
            set
            {
                itemHeaderTemplate = value;
            }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ITemplate ItemFooterTemplate
        {
            get
            {
                return itemFooterTemplate;
            }
            set
            {
                itemFooterTemplate = value;
            }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DefaultValue(null)]
        [Browsable(false)]
        public ITemplate ToggleTemplate
        {
            get
            {
                return toggleTemplate;
            }
            set
            {
                toggleTemplate = value;
            }
        }

        public int SelectedIndex
        {
            get 
            {
                // Once buttons exist, the first checked one is found, cached and returned, so a
                // posted choice replaces the cached index. Otherwise the cached index is returned,
                // and -1 means none is cached or checked.
                object cachedIndex = ViewState["selIn"];
                if (cachedIndex == null || radioButtons != null)
                {
                    int ind = 0;
                    if (radioButtons != null)
                    {
                        foreach (HtmlInputRadioButton btn in radioButtons)
                        {
                            if (btn.Checked)
                            {
                                ViewState["selIn"] = ind;
                                return ind;
                            }
                            ind++;
                        }                        
                    }
                    return cachedIndex == null ? -1 : (int)cachedIndex;
                }
                else
                {
                    return (int)cachedIndex;
                }
            }
            set
            {
                ViewState["selIn"] = value;
                // Buttons already built follow, so the getter reads the assigned index back.
                if (radioButtons != null)
                {
                    for (int i = 0; i < radioButtons.Count; i++)
                    {
                        radioButtons[i].Checked = i == value;
                    }
                }
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Both tags are left empty, so no wrapping element is rendered and the templates and
        /// buttons appear directly in the page markup.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {            
        }

        protected override int CreateChildControls(System.Collections.IEnumerable dataSource, bool dataBinding)
        {
            // Clears old controls so a rebind does not duplicate items. The radioButtons and
            // divElements lists start again too, so they hold this build's buttons and panels only.
            Controls.Clear();
            // A choice posted to the buttons of an earlier build is cached before they are dropped.
            SelectedIndex = SelectedIndex;
            radioButtons = null;
            divElements = null;
            // Counts the items created and is returned as the item count.
            int index = 0;
            // A null data source creates no items and returns 0.
            if (dataSource != null)
            {
                if (headerTemplate != null)
                {
                    headerTemplate.InstantiateIn(this);
                }

                if (radioButtons == null)
                {
                    radioButtons = new List<HtmlInputRadioButton>();
                }

                foreach (object dataItem in dataSource)
                {   
                    if (itemHeaderTemplate != null)
                    {
                        itemHeaderTemplate.InstantiateIn(this);
                    }
                    HtmlInputRadioButton button = new HtmlInputRadioButton();
                    // SelectedIndex scans the buttons built so far, which are checked only at the
                    // cached index, so that index is checked here.
                    if (index == SelectedIndex)
                    {
                        button.Checked = true;
                    }

                    // Every button shares the control's ID as its name, so the browser groups them
                    // and allows one choice; the value is the item's index, so the third item
                    // posts "2".
                    button.Name = this.ID;
                    button.Value = index.ToString();
                    radioButtons.Add(button);
                    Controls.Add(button);
                    // Added after its button, so each button's markup comes before its item's
                    // content.
                    RadioButtonItem item = new RadioButtonItem(dataItem, index, toggleTemplate, button);
                    Controls.Add(item);
                    if (itemTemplate != null)
                    {   
                        itemTemplate.InstantiateIn(item);
                    }
                    if (toggleTemplate != null)
                    {
                        if (divElements == null)
                        {
                            divElements = new List<string>();
                        }
                        // Reading DivClientID builds the item's toggle div, so the list of IDs
                        // grows in the same order as the items.
                        divElements.Add(item.DivClientID);
                    }
                    // Binds the template content with the item as its container before
                    // ItemDataBound handlers see it.
                    item.DataBind();
                    // Notify controls can have data bound to them
                    OnItemDataBound(new RadioButtonItemEventArgs(item));
                    // Apply the item footer template after each item, if any.
                    if (itemFooterTemplate != null)
                    {
                        itemFooterTemplate.InstantiateIn(this);                        
                    }
                    index++;
                }

                // The checked button's index is stored back as SelectedIndex; the setter unchecks
                // the rest. The loop walks the buttons of this build.
                for (int i = 0; i < radioButtons.Count; i++)
                {
                    if (radioButtons[i].Checked)
                    {
                        SelectedIndex = i;
                    }
                }

                if (footerTemplate != null)
                {
                    footerTemplate.InstantiateIn(this);
                }
            }
            // The base class keeps this count to recreate the same number of items on postback.
            return index;
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // divElements stays null when no item was built, so no script is registered for an
            // empty list.
            if (toggleTemplate != null && divElements != null)
            {
                // Register client scripting block
                Page.ClientScript.RegisterClientScriptBlock(
                    GetType(),
                    GetType().ToString(),
@"
var divElements = new Array('" + string.Join("','", divElements.ToArray()) + @"');
function ShowDiv(divId)
{
	for (i = 0; i < divElements.length; i++)
	{
		var element = document.getElementById(divElements[i]);
		element.style.display = 'none';
	}
	document.getElementById(divId).style.display = 'block';
}
", true);
            }
        }

        #endregion
    
        #region Events


        /// <summary>
        /// Looks the delegate up in Events at call time, so every handler currently attached
        /// through ItemDataBound runs; with none attached, nothing happens.
        /// </summary>
        private void OnItemDataBound(RadioButtonItemEventArgs e)
        {
            EventHandler<RadioButtonItemEventArgs> handler = (EventHandler<RadioButtonItemEventArgs>)Events[EventItemDataBoundKey];
            if (null != handler)
            {
                handler(this, e);
            }
        }

        public event EventHandler<RadioButtonItemEventArgs> ItemDataBound
        {
            add
            {
                Events.AddHandler(EventItemDataBoundKey, value);
            }
            remove
            {
                Events.RemoveHandler(EventItemDataBoundKey, value);
            }
        }
        #endregion
    }

    /// <summary>
    /// Event argument class.
    /// </summary>
    public class RadioButtonItemEventArgs : EventArgs
    {
        #region Members

        /// <summary>
        /// The item that was just created and bound when the event is raised.
        /// </summary>
        private TemplatedRadioButtonList.RadioButtonItem currentItem;
        
        #endregion

        #region Constructors

        public RadioButtonItemEventArgs(TemplatedRadioButtonList.RadioButtonItem item)
        {
            currentItem = item;
        }
        
        #endregion

        #region Properties

        public TemplatedRadioButtonList.RadioButtonItem CurrentItem
        {
            get
            {
                return currentItem;
            }
        }
        #endregion
    }
}

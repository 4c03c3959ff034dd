namespace Example
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Telerik.Cms.Web.UI;

    /// <summary>
    /// One entry of the example catalog: what the selectors of Designers.aspx list.
    /// </summary>
    public class CatalogEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogEntry"/> class.
        /// </summary>
        public CatalogEntry(Guid id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        /// <summary>
        /// Gets the id, which BaseGuidSelector picks.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the name, which BaseStringSelector picks.
        /// </summary>
        public string Name { get; private set; }
    }

    /// <summary>
    /// The ObjectDataSource type of the example's selectors.
    /// </summary>
    public static class Catalog
    {
        private static readonly CatalogEntry[] Entries = new CatalogEntry[]
        {
            new CatalogEntry(new Guid("0b6c1f0e-1d1e-4d38-9a55-6f7a35c3e001"), "News"),
            new CatalogEntry(new Guid("0b6c1f0e-1d1e-4d38-9a55-6f7a35c3e002"), "Events"),
            new CatalogEntry(new Guid("0b6c1f0e-1d1e-4d38-9a55-6f7a35c3e003"), "Blogs"),
            new CatalogEntry(new Guid("0b6c1f0e-1d1e-4d38-9a55-6f7a35c3e004"), "Products")
        };

        /// <summary>
        /// Gets the catalog entries (the selectors' SelectedMethod).
        /// </summary>
        public static IList<CatalogEntry> GetEntries()
        {
            return Entries;
        }
    }

    /// <summary>
    /// Picks catalog entries by name: a BaseStringSelector with the example's template and data source.
    /// </summary>
    public class CatalogNameSelector : BaseStringSelector
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogNameSelector"/> class.
        /// </summary>
        public CatalogNameSelector()
        {
            this.TemplatePath = "~/Templates/Selectors/BaseStringSelectorTemplate.ascx";
            this.TypeName = typeof(Catalog).FullName;
            this.SelectedMethod = "GetEntries";
            this.SelectAllItemsText = "All entries";
            this.SelectSpecificItemsText = "Only the ticked entries";
            this.EmptyMessage = "The catalog is empty.";
        }

        /// <summary>
        /// Ticks the rows of the current value when the repeater is bound.
        /// </summary>
        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            this.Container.RepeaterControl.ItemDataBound += this.Repeater_ItemDataBound;
        }

        /// <summary>
        /// Mono's page keeps a control that registered for control state registered after it is removed, and
        /// hands saved control states out by registration order. When PropertyEditorDialog closes and drops
        /// this editor, it unregisters here (Unload runs on removal), so the next editor opened does not get
        /// its state.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            if (this.Page != null)
            {
                this.Page.UnregisterRequiresControlState(this);
            }

            base.OnUnload(e);
        }

        /// <summary>
        /// Gets the name of a catalog entry.
        /// </summary>
        protected override string GetItemValue(object item)
        {
            return ((CatalogEntry)item).Name;
        }

        private void Repeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            CheckBox check = e.Item.FindControl("selectedCheckbox") as CheckBox;
            if (check != null)
            {
                check.Checked = this.selectedStrings.Contains(this.GetItemValue(e.Item.DataItem));
            }
        }
    }

    /// <summary>
    /// Picks catalog entries by id: a BaseGuidSelector with the example's template and data source.
    /// </summary>
    public class CatalogIdSelector : BaseGuidSelector
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CatalogIdSelector"/> class.
        /// </summary>
        public CatalogIdSelector()
        {
            this.TemplatePath = "~/Templates/Selectors/BaseGuidSelectorTemplate.ascx";
            this.TypeName = typeof(Catalog).FullName;
            this.SelectedMethod = "GetEntries";
            this.SelectAllItemsText = "All entries";
            this.SelectSpecificItemsText = "Only the ticked entries";
            this.EmptyMessage = "The catalog is empty.";
        }

        /// <summary>
        /// Ticks the rows of the current value when the repeater is bound.
        /// </summary>
        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            this.Container.RepeaterControl.ItemDataBound += this.Repeater_ItemDataBound;
        }

        /// <summary>
        /// Mono's page keeps a control that registered for control state registered after it is removed, and
        /// hands saved control states out by registration order. When PropertyEditorDialog closes and drops
        /// this editor, it unregisters here (Unload runs on removal), so the next editor opened does not get
        /// its state.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            if (this.Page != null)
            {
                this.Page.UnregisterRequiresControlState(this);
            }

            base.OnUnload(e);
        }

        /// <summary>
        /// Gets the id of a catalog entry.
        /// </summary>
        protected override Guid GetItemId(object item)
        {
            return ((CatalogEntry)item).Id;
        }

        private void Repeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            CheckBox check = e.Item.FindControl("selectedCheckbox") as CheckBox;
            if (check != null)
            {
                check.Checked = this.selectedIds.Contains(this.GetItemId(e.Item.DataItem));
            }
        }
    }

    /// <summary>
    /// Converts an array to and from comma-separated text, so the designers can show and keep it.
    /// </summary>
    /// <typeparam name="T">The element type.</typeparam>
    public abstract class CommaSeparatedConverter<T> : TypeConverter
    {
        /// <summary>
        /// Text converts.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Splits the text at commas; empty text gives an empty array.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            List<T> items = new List<T>();
            foreach (string part in text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                items.Add(this.Parse(part.Trim()));
            }

            return items.ToArray();
        }

        /// <summary>
        /// Joins the items with commas.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                T[] items = value as T[];
                return items == null ? string.Empty : string.Join(",", Array.ConvertAll(items, item => item.ToString()));
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Reads one item.
        /// </summary>
        protected abstract T Parse(string text);
    }

    /// <summary>
    /// Converts a string array to and from comma-separated text.
    /// </summary>
    public class NameListConverter : CommaSeparatedConverter<string>
    {
        /// <summary>
        /// Gives the text itself.
        /// </summary>
        protected override string Parse(string text)
        {
            return text;
        }
    }

    /// <summary>
    /// Converts a Guid array to and from comma-separated text.
    /// </summary>
    public class IdListConverter : CommaSeparatedConverter<Guid>
    {
        /// <summary>
        /// Reads a Guid.
        /// </summary>
        protected override Guid Parse(string text)
        {
            return new Guid(text);
        }
    }

    /// <summary>
    /// The Pager that Designers.aspx designs, with two catalog properties edited in PropertyEditorDialog:
    /// <see cref="Names"/> by its WebEditor attribute, <see cref="Ids"/> by the property selector that
    /// web.config (frameworkConfig/propertySelectors) maps its Editor attribute to.
    /// </summary>
    public class CatalogPager : Pager
    {
        /// <summary>
        /// Gets or sets the names of the catalog entries.
        /// </summary>
        [Category("Catalog"), Description("Catalog entries picked by name.")]
        [WebEditor("Example.CatalogNameSelector"), TypeConverter(typeof(NameListConverter))]
        public string[] Names
        {
            get { return (string[])this.ViewState["Names"] ?? new string[0]; }
            set { this.ViewState["Names"] = value; }
        }

        /// <summary>
        /// Gets or sets the ids of the catalog entries. PropertyView looks up configured selectors for URL
        /// properties only, hence the UrlProperty attribute.
        /// </summary>
        [Category("Catalog"), Description("Catalog entries picked by id.")]
        [UrlProperty, Editor("Example.CatalogIdEditor", "System.Drawing.Design.UITypeEditor, System.Drawing")]
        [TypeConverter(typeof(IdListConverter))]
        public Guid[] Ids
        {
            get { return (Guid[])this.ViewState["Ids"] ?? new Guid[0]; }
            set { this.ViewState["Ids"] = value; }
        }
    }
}

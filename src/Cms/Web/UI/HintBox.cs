/*
 * Naming container for one Hint and its position, letting templated children bind to the item
 * through IDataItemContainer.
 */
namespace Telerik.Cms.Web.UI
{
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.Design;
    using System.Web.UI.WebControls;
    using System.Drawing.Design;
    using System.Web.Configuration;

    public class HintBox : Control, IDataItemContainer, INamingContainer
    {
        private int index;
        private Hint data;

        public HintBox(int index, Hint data)
        {
            this.index = index;
            this.data = data;
        }

        /// <summary>
        /// Typed view of the same object that the interface property returns.
        /// </summary>
        public Hint DataItem
        {
            get
            {
                return data;
            }
        }

        object IDataItemContainer.DataItem
        {
            get
            {
                return data;
            }
        }

        /// <summary>
        /// DataItemIndex and DisplayIndex both return the index given to the constructor.
        /// </summary>
        public int DataItemIndex
        {
            get
            {
                return index;
            }
        }

        public int DisplayIndex
        {
            get
            {
                return index;
            }
        }
    }

}

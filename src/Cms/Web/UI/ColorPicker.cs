// PLACEHOLDER
namespace Telerik.Cms.Web.UI
{
    using System;
    using System.Web.UI.WebControls;

    public class ColorPicker : WebControl
    {
        public string TargetID { set { throw new NotImplementedException(); } }
        public string Text { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public bool Collapsed { set { throw new NotImplementedException(); } }
        public void AttachTextBox(TextBox textBox) { throw new NotImplementedException(); }
    }
}

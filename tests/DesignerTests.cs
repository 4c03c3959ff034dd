namespace Cms.Web.UI.Tests
{
    using System;
    using System.Collections.Specialized;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Telerik.Cms.Web.UI;
    using Xunit;

    public class DesignerTests
    {
        [Fact]
        public void Explore()
        {
            WebHost.Test(() =>
            {
                int changes = 0;
                Pager designed = null;
                Action<TestPage> build = p =>
                {
                    PropertyView view = new PropertyView { ID = "view" };
                    p.Form.Controls.Add(view);
                    view.PropertyChanged += (s, e) => changes++;
                    if (!p.IsPostBack) view.DesignedControl = new Pager();
                    p.PreRendered += (s, e) => designed = (Pager)view.DesignedControl;
                };
                Response r = WebHost.Get(new TestPage(build));
                r = WebHost.Post(new TestPage(build), r, new NameValueCollection { { "view$CssClass", "big" }, { "view$BorderStyle", "4" } });
                System.IO.File.WriteAllText("/tmp/dx/out2.html", r.Html);
                Assert.Equal(2, changes);
                Assert.Equal("big", designed.CssClass);
                Assert.Equal(BorderStyle.Solid, designed.BorderStyle);
                changes = 0;
                r = WebHost.Post(new TestPage(build), r, null);
                Assert.Equal(0, changes);
                Assert.Equal("big", designed.CssClass);
                Assert.Equal(BorderStyle.Solid, designed.BorderStyle);
            });
        }
    }
}

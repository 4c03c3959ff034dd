/*
 * Builds a bare page tree in code: doctype, head, body and one form. A caller-supplied action adds
 * controls during Init, and Load and PreRender are exposed as events, so tests can assemble and
 * observe a page without markup. The tree is complete before Init, so the build action can already
 * reach Form.
 */
namespace Cms.Web.UI.Tests
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// A page with a head and a form, whose controls are added by a build action while the tree is created.
    /// </summary>
    public class TestPage : Page
    {
        private readonly Action<TestPage> build;

        public TestPage(Action<TestPage> build)
        {
            this.build = build;
        }

        public event EventHandler Loaded;

        public event EventHandler PreRendered;

        public new HtmlForm Form { get; private set; }

        protected override void FrameworkInitialize()
        {
            base.FrameworkInitialize();
            // Gives the code-built page the virtual path of the request it serves, as a page
            // compiled from a file would have.
            this.AppRelativeVirtualPath = VirtualPathUtility.ToAppRelative(this.Context.Request.FilePath);
            this.Controls.Add(new LiteralControl("<!DOCTYPE html><html>"));
            this.Controls.Add(new HtmlHead());
            this.Controls.Add(new LiteralControl("<body>"));
            this.Form = new HtmlForm { ID = "form1" };
            this.Controls.Add(this.Form);
            this.Controls.Add(new LiteralControl("</body></html>"));
        }

        protected override void OnInit(EventArgs e)
        {
            // Runs the build before base.OnInit, so the added controls exist before any Init event
            // handlers run.
            this.build(this);
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (this.Loaded != null)
            {
                this.Loaded(this, e);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (this.PreRendered != null)
            {
                this.PreRendered(this, e);
            }
        }
    }
}

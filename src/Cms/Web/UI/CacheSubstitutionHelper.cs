/*
 * Lets a control produce fresh output inside a page that ASP.NET serves from the output cache. The
 * control's Render calls the static RegisterPostCacheCallBack, which builds a helper, stores it on
 * the control and, depending on PageMode, either registers a response substitution callback or, in
 * Full mode, calls Render at once. In Full mode the first Render call hands the control a writer
 * and snapshots the ScriptManager. The second call returns the captured markup and records the
 * naming-container chain and the page and form IDs. Later calls rebuild a throwaway page with
 * those IDs and render a clone inside it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;
using Telerik.Framework.Web;
using System.IO;
using System.ComponentModel;

namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// One helper serves one control, and its fields carry state from one Render call to the next.
    /// </summary>
    public sealed class CacheSubstitutionHelper<T> where T : Control, ICacheSubstitutionControl<T>
    {
        public CacheSubstitutionHelper(T substitutionControl)
        {
            if (substitutionControl == null)
                throw new ArgumentNullException("substitutionControl");

            // In Default mode with a callback of its own, the helper keeps no control: the
            // control's callback is registered directly and substControl stays null.
            if ((substitutionControl.PageMode != SubstitutionPageMode.Default) || (substitutionControl.SubstitutionCallback == null))
            {
                if (substitutionControl.PageMode == SubstitutionPageMode.Partial)
                {
                    // Partial mode works on a clone bound to a fresh Page, so the cached page's
                    // control is left alone. Marking the clone as a substitution makes its Render
                    // write markup directly instead of registering again.
                    Page dummyPage = new Page();

                    this.substControl = substitutionControl.Clone();
                    UserControl userControl = this.substControl as UserControl;
                    if (userControl != null)
                    {
                        userControl.InitializeAsUserControl(dummyPage);
                    }
                    else
                    {
                        this.substControl.Page = dummyPage;
                    }

                    this.substControl.IsSubstitution = true;
                }
                else
                {
                    // Full mode keeps the original instance, because its first render must capture
                    // output from the live page.
                    this.substControl = substitutionControl;
                }
            }
        }


        public static bool RegisterPostCacheCallBack(System.Web.HttpContext context, T substitutionControl)
        {
            Telerik.Cms.Web.ICmsEntryPoint entryPoint = substitutionControl.Page as Telerik.Cms.Web.ICmsEntryPoint;

            // Without an entry point that allows substitution, false is returned and the control
            // renders normally into the page.
            if (entryPoint != null && entryPoint.AllowCacheSubstitution)
            {
                System.Web.HttpResponseSubstitutionCallback callback;


                CacheSubstitutionHelper<T> helper = new CacheSubstitutionHelper<T>(substitutionControl);

                if (substitutionControl.PageMode == SubstitutionPageMode.Default)
                {
                    // Default mode with no callback returns false, so the control renders in
                    // place.
                    if (substitutionControl.SubstitutionCallback == null) return (false);

                    callback = substitutionControl.SubstitutionCallback;
                }
                else
                {
                    callback = new System.Web.HttpResponseSubstitutionCallback(helper.Render);
                }

                substitutionControl.SubstitutionHelper = helper;

                // Partial and Default register the callback and return true, so the caller writes
                // nothing now. In Full mode Render is called at once. With Output still null, it
                // stores a writer on the control and returns null, and then false is returned. The
                // control then renders into that writer and registers the next callback itself.
                if (substitutionControl.PageMode != SubstitutionPageMode.Full)
                {
                    context.Response.WriteSubstitution(callback);
                    return (true);
                }

                helper.Render(context);
            }

            return (false);
        }

        public void RegisterPostCacheCallBack(System.Web.HttpContext context)
        {
            context.Response.WriteSubstitution(new System.Web.HttpResponseSubstitutionCallback(this.Render));
        }
        public string Render(System.Web.HttpContext context)
        {
            // This is the second Full-mode call, made from the callback the control registered
            // after rendering into Output. The captured markup is returned for this response.
            if (this.substControl.Output != null)
            {
                string renderedContent = this.substControl.Output.InnerWriter.ToString();


                CacheSubstitutionHelper<T>.NamingContainer prevNamingContainer = null;
                // Walks outward from the control's nearest naming container to the one just below
                // the Page, building empty stubs with the same IDs. namingConainer keeps the
                // innermost stub, and each outer stub holds the previous one, so Parent leads
                // outward. Example: a control inside panel P inside user control U gives stubs P
                // and U, with P a child of U.
                Control nextNamingContainer = this.substControl.NamingContainer is Page ? null : this.substControl.NamingContainer;
                while (nextNamingContainer != null)
                {
                    CacheSubstitutionHelper<T>.NamingContainer currentNamingContainer = new CacheSubstitutionHelper<T>.NamingContainer();
                    currentNamingContainer.ID = nextNamingContainer.ID;

                    if (prevNamingContainer == null)
                    {
                        this.namingConainer = currentNamingContainer;
                    }
                    else
                    {
                        currentNamingContainer.Controls.Add(prevNamingContainer);
                    }

                    prevNamingContainer = currentNamingContainer;

                    if (nextNamingContainer.NamingContainer is Page)
                    {
                        nextNamingContainer = null;
                    }
                    else
                    {
                        nextNamingContainer = nextNamingContainer.NamingContainer;
                    }
                }

                Page page = this.substControl.Page;

                this.pageId = page.ID;
                if (page.Form != null)
                {
                    this.formId = page.Form.ID;
                }
                else
                {
                    this.formId = "form1";
                }

                this.substControl.IsSubstitution = true; // after this, the next callback call will be to this.Render
                this.substControl.Output = null; // after this, the next callback call will be to this.Render
                this.substControl.Page = null; // after this, the next callback call will be to this.Render

                return (renderedContent);
            }


            StringWriter sw = new StringWriter(CultureInfo.CurrentCulture);
            HtmlTextWriter writer = this.CreateHtmlTextWriter(context, sw);

            T control;
            if (this.substControl.PageMode == SubstitutionPageMode.Full)
            {
                // Later Full-mode calls recreate a page around a clone. The form and page get the
                // recorded IDs, and the naming stubs are rebuilt so the clone's client IDs match
                // those in the cached markup.
                if (this.substControl.IsSubstitution)
                {
                    WorkerForm form = new WorkerForm();
                    form.ID = this.formId;

                    WorkerPage workerPage = new WorkerPage();
                    workerPage.ID = this.pageId;

                    control = this.substControl.Clone();
                    control.Output = writer;// to avoid infinit cycle
                    control.IsSubstitution = true;// to avoid infinit cycle
                    control.Page = workerPage; // the clone copied the cached page, which renders no form now

                    workerPage.Controls.Add(form);

                    if (this.scriptManager != null)
                    {
                        // Only browsable properties of the stored ScriptManager are copied into
                        // the worker form.
                        form.Controls.Add(ControlHelper.Clone(this.scriptManager,
                                            delegate(PropertyDescriptor desc)
                                            {
                                                return desc.IsBrowsable;
                                            }));
                    }

                    UserControl uc = control as UserControl;
                    if (uc != null)
                    {
                        uc.InitializeAsUserControl(workerPage);
                    }

                    if (this.namingConainer != null)
                    {
                        NamingContainer descendantContainer = null;
                        // Fresh stubs are built from the innermost saved stub outward by following
                        // Parent. The innermost receives the clone, and the outermost ends up as
                        // descendantContainer, which goes into the form.
                        for (NamingContainer namingContainer = this.namingConainer; namingContainer != null; namingContainer = (NamingContainer)namingContainer.Parent)
                        {
                            NamingContainer currentContainer = new NamingContainer();
                            currentContainer.ID = namingContainer.ID;

                            if (descendantContainer == null)
                            {
                                currentContainer.Controls.Add(control);
                            }
                            else
                            {
                                currentContainer.Controls.Add(descendantContainer);
                            }

                            descendantContainer = currentContainer;
                        }

                        form.Controls.Add(descendantContainer);
                    }
                    else
                    {
                        form.Controls.Add(control);
                    }

                    // Runs the page life cycle; the clone, having IsSubstitution and Output set,
                    // renders into writer, so sw ends up holding the control's markup.
                    workerPage.ProcessRequest(context);
                }
                else
                {
                    // the scriptmanager is added if any so all other substitution
                    // controls on the page will have the script registered in the head
                    // - the main template - and the script will be renderered only once
                    // When the substitution request is received there is no scriptmanager on the fake page
                    // but on the real page and we'll not get the full script registered.

                    ScriptManager sm = ScriptManager.GetCurrent(this.substControl.Page);

                    if (sm != null)
                    {
                        // First Full-mode call on the live page: the ScriptManager is cloned now
                        // because worker pages built later have none.
                        scriptManager = (ScriptManager)ControlHelper.Clone(sm,
                                            delegate(PropertyDescriptor desc)
                                            {
                                                return desc.IsBrowsable;
                                            });
                    }

                    this.substControl.Output = writer;
                    return (null);
                }
            }
            else
            {
                // Partial mode and Default mode without a callback render substControl. For
                // Partial mode this is the clone from the constructor, whose Render writes its
                // markup straight to writer.
                control = this.substControl;
                // Cached responses served at once share this one control, so it renders for one
                // request at a time.
                lock (control)
                {
                    control.RenderControl(writer);
                }
            }

            return (sw.ToString());
        }


        public HtmlTextWriter CreateHtmlTextWriter(System.Web.HttpContext context, TextWriter tw)
        {
            // A plain writer is used when no browser capabilities are available; otherwise the
            // browser creates its own writer type.
            if ((context == null) || (context.Request == null) || (context.Request.Browser == null))
            {
                return (new HtmlTextWriter(tw));
            }
            else
            {
                return (context.Request.Browser.CreateHtmlTextWriter(tw));
            }
        }

        private T substControl;
        /// <summary>
        /// namingConainer, pageId and formId are set on the second Full-mode call, and
        /// scriptManager on the first; later calls read them to rebuild the page.
        /// </summary>
        private NamingContainer namingConainer;
        private ScriptManager scriptManager;

        private string pageId;
        private string formId;

        private class WorkerPage : Page
        {
            public WorkerPage()
            {
                // Event validation is turned off for these pages, which are built on the fly.
                this.EnableEventValidation = false;
            }
            /// <summary>
            /// The page's own markup goes to a discarded writer, so only what the control writes to
            /// its Output reaches the response.
            /// </summary>
            protected override void Render(HtmlTextWriter writer) { base.Render(new HtmlTextWriter(new StringWriter())); }
            /// <summary>
            /// No page state is loaded or saved, so each worker page starts empty.
            /// </summary>
            protected override object LoadPageStateFromPersistenceMedium() { return (null); }
            protected override void SavePageStateToPersistenceMedium(object state) { }
        }

        private class WorkerForm : HtmlForm
        {
            protected override System.Web.UI.Adapters.ControlAdapter ResolveAdapter()
            {
                // Returning no adapter makes the form render without any control adapter from the
                // browser configuration.
                return null;
            }
        }

        /// <summary>
        /// An empty control marked INamingContainer, so its ID prefixes the IDs of the controls
        /// placed inside it.
        /// </summary>
        private class NamingContainer : Control, INamingContainer
        { }

    }
}

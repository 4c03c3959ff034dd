namespace Telerik.Cms.Web.UI
{
	using System;
	using System.Collections;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Collections.Generic;
    using System.ComponentModel;
    using System.Security.Permissions;
    using System.Security.Principal;
    using System.Web.Hosting;
    using System.Security.Cryptography; 
    using System.Web.UI.Design.WebControls;
    using System.Security;
    using System.Drawing.Imaging;
    using System.Drawing.Design;
    using System.Web.Configuration;
    using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;

	[ControlBuilder(typeof(ControlBuilder))]
    [Bindable(false)]
	public class CmsWizardStep : View
	{
	    private CmsWizard _owner;
        
	    /// <summary>
	    /// Base state is restored only when something was saved; a null saved state leaves the
	    /// step's view state untouched.
	    /// </summary>
	    protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                base.LoadViewState(savedState);
            }
	    }

	    protected override void OnLoad(EventArgs e)
	    {
	        base.OnLoad(e);
	    }

	    [Themeable(false), WebSysDescription("WizardStep_AllowReturn"), DefaultValue(true), Category("Behavior"), Filterable(false)]
        public virtual bool AllowReturn
        {
            get
            {
                object allowReturn = this.ViewState["AllowReturn"];
                // A missing entry counts as true, so a step allows return until it is explicitly
                // set to false.
                return ((allowReturn == null) || ((bool)allowReturn));
            }
            set
            {
                this.ViewState["AllowReturn"] = value;
            }
        }

	    [Browsable(true)]
	    public override bool EnableTheming
	    {
	        get
	        {
	            return base.EnableTheming;
	        }
	        set
	        {
	            base.EnableTheming = value;
	        }
	    }

	    [WebSysDescription("WizardStep_Name"), Browsable(false), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string Name
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Title))
                {
                    return this.Title;
                }
                if (!string.IsNullOrEmpty(this.ID))
                {
                    return this.ID;
                }
                // With neither Title nor ID set, the step has no name and callers get null rather
                // than an empty string.
                return null;
            }
        }

		internal virtual CmsWizard Owner
		{
			get
			{
				return this._owner;
			}
			set
			{
				this._owner = value;
			}
		}

		[WebSysDescription("WizardStep_StepType"), DefaultValue(0), Category("Behavior")]
        public virtual WizardStepType StepType
        {
            get
            {
                object stepType = this.ViewState["StepType"];
                if (stepType != null)
                {
                    return (WizardStepType) stepType;
                }
                return WizardStepType.Auto;
            }
            set
            {
                // Only values from Auto through Step are accepted; anything outside that range
                // throws before view state is touched.
                if ((value < WizardStepType.Auto) || (value > WizardStepType.Step))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                // Writing only on change keeps an unchanged value out of view state, so the
                // default is not stored and tracked needlessly.
                if (this.StepType != value)
                {
                    this.ViewState["StepType"] = value;
                }
            }
        }

		[Category("Appearance"), Localizable(true), WebSysDescription("WizardStep_Title"), DefaultValue("")]
        public virtual string Title
        {
            get
            {
                string title = (string) this.ViewState["Title"];
                if (title != null)
                {
                    return title;
                }
                // An unset title reads as an empty string, while TitleInternal still exposes the
                // null so callers can tell unset from empty.
                return string.Empty;
            }
            set
            {
                if (this.Title != value)
                {
                    this.ViewState["Title"] = value;
                }
            }
        }

		/// <summary>
		/// Returns the raw view state entry, which is null when no title was ever set.
		/// </summary>
		internal string TitleInternal
        {
            get
            {
                return (string) this.ViewState["Title"];
            }
        }

		[Browsable(false), Category("Appearance"), EditorBrowsable(EditorBrowsableState.Advanced)]
		public CmsWizard CmsWizard
		{
			get
			{
				return this.Owner;
			}
		}
	}

	[AspNetHostingPermission(System.Security.Permissions.SecurityAction.LinkDemand, Level=System.Web.AspNetHostingPermissionLevel.Minimal)]
    public sealed class CmsWizardStepCollection : IList, ICollection, IEnumerable
    {
        private CmsWizard _wizard;

        internal CmsWizardStepCollection(CmsWizard wizard)
        {
            this._wizard = wizard;
        }

        public void Add(CmsWizardStep wizardStep)
        {
            if (wizardStep == null)
            {
                throw new ArgumentNullException("wizardStep");
            }
            // A step can belong to only one wizard, so it is first detached from any previous
            // owner before being added here.
            RemoveIfAlreadyExistsInWizard(wizardStep);
            wizardStep.Owner = this._wizard;
            this.Views.Add(wizardStep);
            // Every change to the list notifies the wizard so it can react to the new set of
            // steps.
            this.NotifyWizardStepsChanged();
        }

        public void AddAt(int index, CmsWizardStep wizardStep)
        {
            if (wizardStep == null)
            {
                throw new ArgumentNullException("wizardStep");
            }
            RemoveIfAlreadyExistsInWizard(wizardStep);
            wizardStep.Owner = this._wizard;
            this.Views.AddAt(index, wizardStep);
            this.NotifyWizardStepsChanged();
        }

        public void Clear()
        {
            // Cleared steps keep their Owner reference; only Remove and RemoveAt reset it.
            this.Views.Clear();
            this.NotifyWizardStepsChanged();
        }

        public bool Contains(CmsWizardStep wizardStep)
        {
            if (wizardStep == null)
            {
                throw new ArgumentNullException("wizardStep");
            }
            return this.Views.Contains(wizardStep);
        }

        public void CopyTo(CmsWizardStep[] array, int index)
        {
            this.Views.CopyTo(array, index);
        }

        public IEnumerator GetEnumerator()
        {
            return this.Views.GetEnumerator();
        }

        private CmsWizardStep GetStepAndVerify(object value)
        {
            CmsWizardStep step = value as CmsWizardStep;
            if (step == null)
            {
                // Non-step values are rejected so the non-generic IList members only ever hold
                // CmsWizardStep instances.
                throw new ArgumentException();
            }
            return step;
        }

        public int IndexOf(CmsWizardStep wizardStep)
        {
            if (wizardStep == null)
            {
                throw new ArgumentNullException("wizardStep");
            }
            return this.Views.IndexOf(wizardStep);
        }

        public void Insert(int index, CmsWizardStep wizardStep)
        {
            this.AddAt(index, wizardStep);
        }

        internal void NotifyWizardStepsChanged()
        {
            this._wizard.OnWizardStepsChanged();
        }

        public void Remove(CmsWizardStep wizardStep)
        {
            if (wizardStep == null)
            {
                throw new ArgumentNullException("wizardStep");
            }
            this.Views.Remove(wizardStep);
            // Owner is reset after removal so a later Add does not try to detach the step from
            // this wizard again.
            wizardStep.Owner = null;
            this.NotifyWizardStepsChanged();
        }

        public void RemoveAt(int index)
        {
            // The step is read before removal; an index out of range throws here, before anything
            // changes.
            CmsWizardStep step = this.Views[index] as CmsWizardStep;
            if (step != null)
            {
                step.Owner = null;
            }
            this.Views.RemoveAt(index);
            this.NotifyWizardStepsChanged();
        }

        private void RemoveIfAlreadyExistsInWizard(CmsWizardStep wizardStep)
        {
            if (wizardStep.Owner != null)
            {
                // Removal goes through the previous owner's collection so that wizard is notified
                // of the change too.
                wizardStep.Owner.WizardSteps.Remove(wizardStep);
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            this.Views.CopyTo(array, index);
        }

        int IList.Add(object value)
        {
            CmsWizardStep wizardStep = this.GetStepAndVerify(value);
            this.Add(wizardStep);
            // Index is looked up after adding because Add appends and does not report a position.
            return this.IndexOf(wizardStep);
        }

        bool IList.Contains(object value)
        {
            return this.Contains(this.GetStepAndVerify(value));
        }

        int IList.IndexOf(object value)
        {
            return this.IndexOf(this.GetStepAndVerify(value));
        }

        void IList.Insert(int index, object value)
        {
            this.AddAt(index, this.GetStepAndVerify(value));
        }

        void IList.Remove(object value)
        {
            this.Remove(this.GetStepAndVerify(value));
        }

        public int Count
        {
            get
            {
                return this.Views.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return this.Views.IsReadOnly;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public CmsWizardStep this[int index]
        {
            get
            {
                return (CmsWizardStep) this.Views[index];
            }
        }

        public object SyncRoot
        {
            get
            {
                return this;
            }
        }

        private ViewCollection Views
        {
            get
            {
                return this._wizard.MultiView.Views;
            }
        }

        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        object IList.this[int index]
        {
            get
            {
                return this.Views[index];
            }
            set
            {
                // Setting by index is done as a remove followed by an insert at the same position,
                // so the wizard is notified twice.
                this.RemoveAt(index);
                this.AddAt(index, this.GetStepAndVerify(value));
            }
        }
    }	

    /// <summary>
    /// A step-by-step form: each <see cref="CmsWizardStep"/> is a view of an inner
    /// <see cref="System.Web.UI.WebControls.MultiView"/>, only the active one is rendered, and
    /// Previous, Next and Finish buttons move between the steps.
    /// </summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class CmsWizard : CompositeControl
    {
        private static readonly object ActiveStepChangedKey = new object();
        private static readonly object FinishButtonClickKey = new object();

        private MultiView multiView;
        private CmsWizardStepCollection wizardSteps;
        private Button previousButton;
        private Button nextButton;
        private Button finishButton;

        /// <summary>
        /// Gets the steps of the wizard, in order; in markup they are the children of the
        /// &lt;WizardSteps&gt; element.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(false)]
        public CmsWizardStepCollection WizardSteps
        {
            get
            {
                if (this.wizardSteps == null)
                {
                    this.wizardSteps = new CmsWizardStepCollection(this);
                }
                return this.wizardSteps;
            }
        }

        /// <summary>
        /// Gets the multi view whose views are the steps. It exists before the child controls are
        /// created, so steps can be added while the markup is parsed.
        /// </summary>
        [Browsable(false)]
        public MultiView MultiView
        {
            get
            {
                if (this.multiView == null)
                {
                    this.multiView = new MultiView();
                    this.multiView.ID = "Steps";
                }
                return this.multiView;
            }
        }

        /// <summary>
        /// Gets or sets the index of the step that is shown. It is kept across postbacks in the
        /// multi view's control state. -1 while the wizard has no step.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(0)]
        public int ActiveStepIndex
        {
            get
            {
                return this.MultiView.ActiveViewIndex;
            }
            set
            {
                this.MultiView.ActiveViewIndex = value;
            }
        }

        /// <summary>
        /// Occurs when the Previous, Next or Finish button has moved the wizard to another step.
        /// </summary>
        [Category("Action")]
        public event EventHandler ActiveStepChanged
        {
            add
            {
                this.Events.AddHandler(CmsWizard.ActiveStepChangedKey, value);
            }
            remove
            {
                this.Events.RemoveHandler(CmsWizard.ActiveStepChangedKey, value);
            }
        }

        /// <summary>
        /// Occurs when the Finish button is clicked. Setting Cancel keeps the wizard on the finish
        /// step; otherwise it moves on to the following step, if there is one.
        /// </summary>
        [Category("Action")]
        public event WizardNavigationEventHandler FinishButtonClick
        {
            add
            {
                this.Events.AddHandler(CmsWizard.FinishButtonClickKey, value);
            }
            remove
            {
                this.Events.RemoveHandler(CmsWizard.FinishButtonClickKey, value);
            }
        }

        /// <summary>
        /// Renders the wizard as a div.
        /// </summary>
        protected override HtmlTextWriterTag TagKey
        {
            get
            {
                return HtmlTextWriterTag.Div;
            }
        }

        /// <summary>
        /// Called by the step collection after every change: a wizard that gets its first step
        /// shows it, and an index past the last step moves back to the last one.
        /// </summary>
        internal void OnWizardStepsChanged()
        {
            int count = this.WizardSteps.Count;
            if (this.ActiveStepIndex >= count)
            {
                this.ActiveStepIndex = count - 1;
            }
            if (this.ActiveStepIndex == -1 && count > 0)
            {
                this.ActiveStepIndex = 0;
            }
        }

        /// <summary>
        /// Creates the child controls during Init, so the multi view registers its control state
        /// at the same point of every request.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.EnsureChildControls();
        }

        /// <summary>
        /// Adds the multi view of the steps and the three navigation buttons.
        /// </summary>
        protected override void CreateChildControls()
        {
            this.Controls.Clear();
            this.Controls.Add(this.MultiView);

            this.previousButton = this.CreateButton("PreviousButton", Resources.Messages.WizardPrevious, new EventHandler(this.PreviousButton_Click));
            // Going back needs no valid input on the step that is left.
            this.previousButton.CausesValidation = false;
            this.nextButton = this.CreateButton("NextButton", Resources.Messages.WizardNext, new EventHandler(this.NextButton_Click));
            this.finishButton = this.CreateButton("FinishButton", Resources.Messages.WizardFinish, new EventHandler(this.FinishButton_Click));
        }

        /// <summary>
        /// Shows the buttons that the active step allows, after the postback events have moved it.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            this.EnsureChildControls();

            WizardStepType stepType = this.GetStepType(this.ActiveStepIndex);
            this.previousButton.Visible = this.CanReturn();
            this.nextButton.Visible = stepType == WizardStepType.Start || stepType == WizardStepType.Step;
            this.finishButton.Visible = stepType == WizardStepType.Finish;
        }

        /// <summary>
        /// Raises the <see cref="ActiveStepChanged"/> event.
        /// </summary>
        protected virtual void OnActiveStepChanged(EventArgs e)
        {
            EventHandler handler = (EventHandler)this.Events[CmsWizard.ActiveStepChangedKey];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="FinishButtonClick"/> event.
        /// </summary>
        protected virtual void OnFinishButtonClick(WizardNavigationEventArgs e)
        {
            WizardNavigationEventHandler handler = (WizardNavigationEventHandler)this.Events[CmsWizard.FinishButtonClickKey];
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Gets the type of the step at the index. An Auto step is a Start step when it comes
        /// first, a Finish step when it comes last (or is the only one) and a Step otherwise.
        /// </summary>
        private WizardStepType GetStepType(int index)
        {
            int count = this.WizardSteps.Count;
            if (index < 0 || index >= count)
            {
                return WizardStepType.Complete;
            }
            WizardStepType stepType = this.WizardSteps[index].StepType;
            if (stepType != WizardStepType.Auto)
            {
                return stepType;
            }
            if (index == count - 1)
            {
                return WizardStepType.Finish;
            }
            if (index == 0)
            {
                return WizardStepType.Start;
            }
            return WizardStepType.Step;
        }

        /// <summary>
        /// Gets whether the active step offers Previous: it must be a Step or Finish step, and the
        /// step before it must allow return.
        /// </summary>
        private bool CanReturn()
        {
            int index = this.ActiveStepIndex;
            WizardStepType stepType = this.GetStepType(index);
            return (stepType == WizardStepType.Step || stepType == WizardStepType.Finish)
                && index > 0
                && this.WizardSteps[index - 1].AllowReturn;
        }

        private Button CreateButton(string id, string text, EventHandler click)
        {
            Button button = new Button();
            button.ID = id;
            button.Text = text;
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        private void MoveTo(int index)
        {
            this.ActiveStepIndex = index;
            this.OnActiveStepChanged(EventArgs.Empty);
        }

        private void PreviousButton_Click(object sender, EventArgs e)
        {
            if (this.CanReturn())
            {
                this.MoveTo(this.ActiveStepIndex - 1);
            }
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            if (this.ActiveStepIndex < this.WizardSteps.Count - 1)
            {
                this.MoveTo(this.ActiveStepIndex + 1);
            }
        }

        private void FinishButton_Click(object sender, EventArgs e)
        {
            int index = this.ActiveStepIndex;
            WizardNavigationEventArgs args = new WizardNavigationEventArgs(index, index + 1);
            this.OnFinishButtonClick(args);
            // The step after the finish step, usually a Complete step, is shown once the finish
            // is accepted.
            if (!args.Cancel && index < this.WizardSteps.Count - 1)
            {
                this.MoveTo(index + 1);
            }
        }
    }
}

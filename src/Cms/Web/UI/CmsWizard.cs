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
                object obj2 = this.ViewState["AllowReturn"];
                // A missing entry counts as true, so a step allows return until it is explicitly
                // set to false.
                return ((obj2 == null) || ((bool)obj2));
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
                object obj2 = this.ViewState["StepType"];
                if (obj2 != null)
                {
                    return (WizardStepType) obj2;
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
}
// PLACEHOLDER
namespace Telerik.Cms.Web.UI
{
    using System;
    using System.Web.UI.WebControls;

    public class CmsWizard : CompositeControl
    {
        public CmsWizardStepCollection WizardSteps { get { throw new NotImplementedException(); } }
        public MultiView MultiView { get { throw new NotImplementedException(); } }
        internal void OnWizardStepsChanged() { throw new NotImplementedException(); }
    }
}

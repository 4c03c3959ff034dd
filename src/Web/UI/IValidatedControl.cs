using System.Web.UI;

namespace Telerik.Web.UI
{
    /// <summary>
    /// Extends <see cref="IValidator"/> with <see cref="ValidationGroup"/> so 
    /// that it can be included in validation groups provided by the developer.
    /// </summary>
    public interface IValidatedControl : IValidator
    {
        /// <summary>
        /// Gets or sets a string value specifying the validation group that the validator
        /// member of belongs to.
        /// </summary>
        string ValidationGroup { get; set; }
    }
}

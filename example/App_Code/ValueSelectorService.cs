namespace Example
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Web.Script.Services;
    using System.Web.Services;
    using Telerik.Cms.Web.UI;

    /// <summary>
    /// The web service the example's ValueSelector loads its items from (ValueSelectorService.asmx).
    /// </summary>
    [WebService(Namespace = "urn:example")]
    [ScriptService]
    public class ValueSelectorService : WebService
    {
        /// <summary>
        /// Answers at most count items of the selector target from startIndex on: for "Months" the month
        /// names with the month numbers as values.
        /// </summary>
        [WebMethod]
        public SelectorValueItem[] GetValueItems(string providerName, string selectorTarget, int startIndex, int count)
        {
            if (selectorTarget != "Months")
            {
                throw new ArgumentException("Unknown selector target: " + selectorTarget);
            }
            List<SelectorValueItem> items = new List<SelectorValueItem>();
            for (int month = startIndex + 1; month <= 12 && items.Count < count; month++)
            {
                items.Add(new SelectorValueItem(CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(month), month.ToString(CultureInfo.InvariantCulture)));
            }
            return items.ToArray();
        }
    }
}

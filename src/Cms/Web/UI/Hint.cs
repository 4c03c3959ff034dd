namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// A hint: the data item bound through a <see cref="HintBox"/>.
    /// </summary>
    public class Hint
    {
    }
}

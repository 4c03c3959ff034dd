namespace Telerik.Cms.Web.UI
{
    /// <summary>
    /// Handles a button event that carries a string argument, such as the clicked letter.
    /// </summary>
    /// <param name="sender">The control that raised the event.</param>
    /// <param name="arg">The argument of the click.</param>
    public delegate void ButtonEventHandler(object sender, string arg);
}

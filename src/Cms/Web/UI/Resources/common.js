// Shared client script of the help boxes and dialogs (HelpBox.cs, LabelHelpBox.cs and
// Dialog.cs register it): showing or hiding an element. The help boxes' own toggle
// (toglehelpbox) is written into the page by the controls.

// Shows or hides the element.
function setElementShown(element, shown)
{
    if (element != null)
    {
        element.style.display = shown ? "block" : "none";
    }
}

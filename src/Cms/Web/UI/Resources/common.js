// Shared client script of the help boxes and dialogs (HelpBox.cs, LabelHelpBox.cs and
// Dialog.cs register it): finding an element and showing or hiding it. The help boxes'
// own toggle (toglehelpbox) is written into the page by the controls.

// The element itself, or the element with that id.
function getCommonElement(element)
{
    return (typeof element == "string") ? document.getElementById(element) : element;
}

// True when the element is shown.
function isElementShown(element)
{
    element = getCommonElement(element);
    return element != null && element.style.display != "none";
}

// Shows or hides the element.
function setElementShown(element, shown)
{
    element = getCommonElement(element);
    if (element != null)
    {
        element.style.display = shown ? "block" : "none";
    }
}

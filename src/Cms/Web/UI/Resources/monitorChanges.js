// Watches the page's form fields for unsaved changes. MonitorChanges.cs registers this file
// together with an onbeforeunload handler that calls confirmCloseChangesLocked() (and, for a
// page that is not locked, checkValues()), an onsubmit statement that clears needToConfirm (and
// callAjaxFunc), and "needToConfirm = false;" on the buttons given to BypassButtons.

// Cleared by a submit, a bypass button or a click in a help box: leaving the page then asks
// nothing.
var needToConfirm = true;

// Cleared by the onsubmit statement when MonitorChanges is told that a posting control calls
// AJAX on click; the page's own scripts read it.
var callAjaxFunc = true;

// Declared by MonitorChanges.cs before this file ("var unsavedChanges = true;" after a
// postback); declaring it again here keeps that value.
var unsavedChanges;

// The fields and their values as the page was loaded.
var monitoredFields = null;

// The value of a form field as text, or null for a field that holds no user input.
function getMonitoredValue(field)
{
    var type = (field.type || "").toLowerCase();
    switch (type)
    {
        case "checkbox":
        case "radio":
            return field.checked ? "1" : "0";
        case "select-one":
        case "select-multiple":
            var selected = [];
            for (var i = 0; i < field.options.length; i++)
            {
                selected.push(field.options[i].selected ? "1" : "0");
            }
            return selected.join("");
        case "hidden":
        case "submit":
        case "button":
        case "image":
        case "reset":
        case "fieldset":
        case "":
            return null;
        default:
            return field.value;
    }
}

// Remembers the value of every field of every form.
function storeMonitoredValues()
{
    monitoredFields = [];
    for (var f = 0; f < document.forms.length; f++)
    {
        var elements = document.forms[f].elements;
        for (var i = 0; i < elements.length; i++)
        {
            var value = getMonitoredValue(elements[i]);
            if (value != null)
            {
                monitoredFields.push({ field: elements[i], value: value });
            }
        }
    }
}

// True while no field has changed since the page was loaded and unsavedChanges is false.
function checkValues()
{
    if (unsavedChanges)
    {
        return false;
    }
    if (monitoredFields == null)
    {
        return true;
    }
    for (var i = 0; i < monitoredFields.length; i++)
    {
        if (getMonitoredValue(monitoredFields[i].field) != monitoredFields[i].value)
        {
            return false;
        }
    }
    return true;
}

// Answers onbeforeunload: the text to confirm with, or nothing to let the page go.
// changesMsg is asked about unsaved changes; on a locked page (isLocked) lockedMsg is asked
// otherwise, as leaving keeps the item locked.
function confirmCloseChangesLocked(changesMsg, lockedMsg, isLocked)
{
    if (!needToConfirm)
    {
        return;
    }
    if (!checkValues())
    {
        return changesMsg;
    }
    if (isLocked && lockedMsg)
    {
        return lockedMsg;
    }
}

if (window.addEventListener)
{
    window.addEventListener("load", storeMonitoredValues, false);
}
else if (window.attachEvent)
{
    window.attachEvent("onload", storeMonitoredValues);
}

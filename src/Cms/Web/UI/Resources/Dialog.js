// Client side of Dialog.cs: each dialog's div is registered with
// DialogManager.GetInstance().AddDialog(new DialogWindow(id)); the page then shows and hides
// it with DialogManager.GetInstance().Show(id) and Hide(id). Uses common.js.

// A dialog: the div rendered by Dialog.cs with the given id.
function DialogWindow(id)
{
    this.id = id;
}

// The dialog's div.
DialogWindow.prototype.GetElement = function ()
{
    return document.getElementById(this.id);
};

// Shows the dialog.
DialogWindow.prototype.Show = function ()
{
    setElementShown(this.GetElement(), true);
};

// Hides the dialog.
DialogWindow.prototype.Hide = function ()
{
    setElementShown(this.GetElement(), false);
};

// Keeps the page's dialogs by id.
function DialogManager()
{
    this.dialogs = {};
}

// The page's one manager.
DialogManager.GetInstance = function ()
{
    if (!DialogManager.instance)
    {
        DialogManager.instance = new DialogManager();
    }
    return DialogManager.instance;
};

// Registers a dialog.
DialogManager.prototype.AddDialog = function (dialog)
{
    this.dialogs[dialog.id] = dialog;
};

// The dialog registered with that id, or null.
DialogManager.prototype.GetDialog = function (id)
{
    return this.dialogs.hasOwnProperty(id) ? this.dialogs[id] : null;
};

// Shows the dialog with that id.
DialogManager.prototype.Show = function (id)
{
    var dialog = this.GetDialog(id);
    if (dialog != null)
    {
        dialog.Show();
    }
};

// Hides the dialog with that id.
DialogManager.prototype.Hide = function (id)
{
    var dialog = this.GetDialog(id);
    if (dialog != null)
    {
        dialog.Hide();
    }
};

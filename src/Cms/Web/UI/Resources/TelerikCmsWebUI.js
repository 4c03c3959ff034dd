// Client behaviour of ValueSelector.cs (ASP.NET AJAX). The server sets the properties below
// through a ScriptBehaviorDescriptor. 'All items' hides the item list and empties the
// hidden field (the checked values come back when 'specific items' is chosen again); 'specific items' loads the items through serviceProxy, loadCount at a time,
// lists them as check boxes (radio buttons without allowMultipleChoice) and keeps the JSON
// array of the checked ItemValues in the hidden field selectedValuesId, which the server
// reads back on postback.
//
// The web service answers
//     SelectorValueItem[] GetValueItems(string providerName, string selectorTarget, int startIndex, int count)
// with at most count items from startIndex on, each { ItemName, ItemValue }; fewer than count
// means there are no more.

Type.registerNamespace("TelerikCmsWebUI");

TelerikCmsWebUI.ValueSelector = function (element)
{
    TelerikCmsWebUI.ValueSelector.initializeBase(this, [element]);
    this._selectAllItemsId = null;
    this._selectSpecificItemsId = null;
    this._availableItemsPanelId = null;
    this._availableItemsListId = null;
    this._selectedValuesId = null;
    this._selectedMode = 0;
    this._allowMultipleChoice = true;
    this._loadCount = 20;
    this._loadingText = null;
    this._loadingImageUrl = null;
    this._providerName = null;
    this._selectorTarget = null;
    this._serviceProxy = null;

    this._selectedValues = [];
    this._loaded = 0;
    this._loadStarted = false;
    this._loadingElement = null;
    this._modeClickHandler = null;
    this._itemClickHandler = null;
};

TelerikCmsWebUI.ValueSelector.prototype =
{
    initialize: function ()
    {
        TelerikCmsWebUI.ValueSelector.callBaseMethod(this, "initialize");

        var text = $get(this._selectedValuesId).value;
        var values = text ? Sys.Serialization.JavaScriptSerializer.deserialize(text) : [];
        for (var i = 0; i < values.length; i++)
        {
            this._selectedValues.push(String(values[i]));
        }

        this._modeClickHandler = Function.createDelegate(this, this._onModeClick);
        this._itemClickHandler = Function.createDelegate(this, this._onItemClick);
        $addHandler($get(this._selectAllItemsId), "click", this._modeClickHandler);
        $addHandler($get(this._selectSpecificItemsId), "click", this._modeClickHandler);

        this._showMode(this._selectedMode);
    },

    dispose: function ()
    {
        if (this._modeClickHandler)
        {
            $clearHandlers($get(this._selectAllItemsId));
            $clearHandlers($get(this._selectSpecificItemsId));
            this._modeClickHandler = null;
        }
        TelerikCmsWebUI.ValueSelector.callBaseMethod(this, "dispose");
    },

    // A radio button of the mode was clicked.
    _onModeClick: function ()
    {
        var mode = $get(this._selectSpecificItemsId).checked ? 1 : 0;
        if (mode == this._selectedMode)
        {
            return;
        }
        this._selectedMode = mode;
        this._showMode(mode);
        this._writeSelectedValues(mode);
    },

    // Shows the item list for specific items (loading it the first time), hides it otherwise.
    _showMode: function (mode)
    {
        $get(this._availableItemsPanelId).style.display = (mode == 1) ? "" : "none";
        if (mode == 1 && !this._loadStarted)
        {
            this._loadStarted = true;
            this._loadNext();
        }
    },

    // Asks the service for the next loadCount items.
    _loadNext: function ()
    {
        this._showLoading(true);
        this._serviceProxy.GetValueItems(this._providerName, this._selectorTarget, this._loaded, this._loadCount,
            Function.createDelegate(this, this._onItemsLoaded),
            Function.createDelegate(this, this._onLoadFailed));
    },

    _onItemsLoaded: function (items)
    {
        this._showLoading(false);
        for (var i = 0; i < items.length; i++)
        {
            this._addItem(items[i], this._loaded + i);
        }
        this._loaded += items.length;
        if (items.length > 0 && items.length >= this._loadCount)
        {
            this._loadNext();
        }
    },

    _onLoadFailed: function (error)
    {
        this._showLoading(false);
        var message = document.createElement("div");
        message.className = "error";
        message.appendChild(document.createTextNode(error.get_message()));
        $get(this._availableItemsPanelId).appendChild(message);
    },

    // Shows or removes the loading image and text in the item panel.
    _showLoading: function (show)
    {
        if (show && !this._loadingElement)
        {
            var loading = document.createElement("div");
            loading.className = "loading";
            if (this._loadingImageUrl)
            {
                var image = document.createElement("img");
                image.src = this._loadingImageUrl;
                image.alt = "";
                loading.appendChild(image);
                loading.appendChild(document.createElement("br"));
            }
            loading.appendChild(document.createTextNode(this._loadingText || ""));
            $get(this._availableItemsPanelId).appendChild(loading);
            this._loadingElement = loading;
        }
        else if (!show && this._loadingElement)
        {
            this._loadingElement.parentNode.removeChild(this._loadingElement);
            this._loadingElement = null;
        }
    },

    // Lists one item as a check box (or radio button) with its name as label.
    _addItem: function (item, index)
    {
        var id = this.get_element().id + "_item" + index;
        var input = document.createElement("input");
        input.type = this._allowMultipleChoice ? "checkbox" : "radio";
        input.name = this._allowMultipleChoice ? id : this.get_element().id + "_item";
        input.id = id;
        input.value = item.ItemValue;
        var label = document.createElement("label");
        label.htmlFor = id;
        label.appendChild(document.createTextNode(item.ItemName));
        var li = document.createElement("li");
        li.appendChild(input);
        li.appendChild(label);
        $get(this._availableItemsListId).appendChild(li);
        // checked is set once the input is in the document, where every browser keeps it.
        input.checked = Array.contains(this._selectedValues, String(item.ItemValue));
        $addHandler(input, "click", this._itemClickHandler);
    },

    // A listed item was checked or unchecked.
    _onItemClick: function (e)
    {
        var input = e.target;
        if (!this._allowMultipleChoice)
        {
            this._selectedValues = [];
        }
        Array.remove(this._selectedValues, input.value);
        if (input.checked)
        {
            this._selectedValues.push(input.value);
        }
        this._writeSelectedValues(1);
    },

    // Writes the selection into the hidden field: the checked values for specific items, an
    // empty array for all items.
    _writeSelectedValues: function (mode)
    {
        var values = (mode == 1) ? this._selectedValues : [];
        $get(this._selectedValuesId).value = Sys.Serialization.JavaScriptSerializer.serialize(values);
    },

    get_selectAllItemsId: function () { return this._selectAllItemsId; },
    set_selectAllItemsId: function (value) { this._selectAllItemsId = value; },
    get_selectSpecificItemsId: function () { return this._selectSpecificItemsId; },
    set_selectSpecificItemsId: function (value) { this._selectSpecificItemsId = value; },
    get_availableItemsPanelId: function () { return this._availableItemsPanelId; },
    set_availableItemsPanelId: function (value) { this._availableItemsPanelId = value; },
    get_availableItemsListId: function () { return this._availableItemsListId; },
    set_availableItemsListId: function (value) { this._availableItemsListId = value; },
    get_selectedValuesId: function () { return this._selectedValuesId; },
    set_selectedValuesId: function (value) { this._selectedValuesId = value; },
    get_selectedMode: function () { return this._selectedMode; },
    set_selectedMode: function (value) { this._selectedMode = value; },
    get_allowMultipleChoice: function () { return this._allowMultipleChoice; },
    set_allowMultipleChoice: function (value) { this._allowMultipleChoice = value; },
    get_loadCount: function () { return this._loadCount; },
    set_loadCount: function (value) { this._loadCount = value; },
    get_loadingText: function () { return this._loadingText; },
    set_loadingText: function (value) { this._loadingText = value; },
    get_loadingImageUrl: function () { return this._loadingImageUrl; },
    set_loadingImageUrl: function (value) { this._loadingImageUrl = value; },
    get_providerName: function () { return this._providerName; },
    set_providerName: function (value) { this._providerName = value; },
    get_selectorTarget: function () { return this._selectorTarget; },
    set_selectorTarget: function (value) { this._selectorTarget = value; },
    get_serviceProxy: function () { return this._serviceProxy; },
    set_serviceProxy: function (value) { this._serviceProxy = value; }
};

TelerikCmsWebUI.ValueSelector.registerClass("TelerikCmsWebUI.ValueSelector", Sys.UI.Behavior);

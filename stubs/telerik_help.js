/*
 * Stand-in for telerik_help.js, the help script of the outside UI suite that the CMS host ships in its
 * RadControls folder. FormItemHelp renders an image whose handler (onMouseOver, onClick or onDblClick) returns
 * escape('txt_<id>'), followed by a hidden div with that id holding the help text. This script, loaded at the end
 * of the form, shows that text in a box beside the image: on mouse over until mouse out, or on click (double
 * click) until the next one.
 */
(function ()
{
    var box = null;
    var boxImage = null;

    function hide()
    {
        if (box)
        {
            box.parentNode.removeChild(box);
            box = null;
            boxImage = null;
        }
    }

    function show(image, help)
    {
        hide();
        var place = image.getBoundingClientRect();
        box = document.createElement('div');
        box.className = 'helpText';
        box.innerHTML = help.innerHTML;
        box.style.position = 'absolute';
        box.style.left = (place.right + window.pageXOffset + 4) + 'px';
        box.style.top = (place.top + window.pageYOffset) + 'px';
        box.style.background = '#ffffe1';
        box.style.border = '1px solid #888';
        box.style.padding = '2px 4px';
        document.body.appendChild(box);
        boxImage = image;
    }

    function attach(help)
    {
        var image = help.parentNode.getElementsByTagName('img')[0];
        if (!image)
        {
            return;
        }

        if (image.getAttribute('onclick') || image.getAttribute('ondblclick'))
        {
            image.addEventListener(image.getAttribute('onclick') ? 'click' : 'dblclick', function ()
            {
                if (boxImage === image)
                {
                    hide();
                }
                else
                {
                    show(image, help);
                }
            });
        }
        else
        {
            image.addEventListener('mouseover', function () { show(image, help); });
            image.addEventListener('mouseout', hide);
        }
    }

    var divs = document.getElementsByTagName('div');
    for (var i = 0; i < divs.length; i++)
    {
        if (divs[i].className === 'inv' && divs[i].id.indexOf('txt_') === 0)
        {
            attach(divs[i]);
        }
    }
})();

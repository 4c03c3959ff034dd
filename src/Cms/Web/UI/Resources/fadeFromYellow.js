// Fades an element's background from yellow to a colour. MessageControl.cs calls
// FadeFromYellow(clientId, r, g, b) once the page has loaded. Needs no other script.

// Starts the fade of the element with the given id from yellow (255, 255, 0) to (r, g, b).
function FadeFromYellow(id, r, g, b)
{
    var element = document.getElementById(id);
    if (!element)
    {
        return;
    }
    fadeFromYellowStep(element, 0, r, g, b);
}

// Sets the colour of one step and schedules the next one.
function fadeFromYellowStep(element, step, r, g, b)
{
    // 20 steps, 50 milliseconds apart.
    var part = step / 20;
    var red = Math.round(255 + (r - 255) * part);
    var green = Math.round(255 + (g - 255) * part);
    var blue = Math.round(b * part);
    element.style.backgroundColor = "rgb(" + red + ", " + green + ", " + blue + ")";
    if (step < 20)
    {
        setTimeout(function () { fadeFromYellowStep(element, step + 1, r, g, b); }, 50);
    }
}

// Fades an element's background from yellow to a colour. MessageControl.cs calls
// FadeFromYellow(clientId, r, g, b) once the page has loaded. Needs no other script.

// The number of steps and the time between them (milliseconds).
var fadeFromYellowSteps = 20;
var fadeFromYellowDelay = 50;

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
    var part = step / fadeFromYellowSteps;
    var red = Math.round(255 + (r - 255) * part);
    var green = Math.round(255 + (g - 255) * part);
    var blue = Math.round(b * part);
    element.style.backgroundColor = "rgb(" + red + ", " + green + ", " + blue + ")";
    if (step < fadeFromYellowSteps)
    {
        setTimeout(function () { fadeFromYellowStep(element, step + 1, r, g, b); }, fadeFromYellowDelay);
    }
}

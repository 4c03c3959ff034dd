/* Stand-in for the bundled Prototype 1.6.0.3 library, which no registry serves in that version.
   It only offers the element lookup function $, so a page that links it can find elements. */
window.$ = window.$ || function (id) { return typeof id === 'string' ? document.getElementById(id) : id; };

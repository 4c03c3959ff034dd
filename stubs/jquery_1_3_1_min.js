/* Stand-in for the bundled jQuery 1.3.1 library, which no registry serves in that version.
   It only offers the selector function, so a page that links it can find elements. */
window.jQuery = window.jQuery || function (selector) { return document.querySelectorAll(selector); };
window.$ = window.$ || window.jQuery;

/* Stand-in for the bundled MooTools 1.2.1 core library, which no registry serves in that version.
   It only offers the element lookup functions $ and $$, so a page that links it can find elements. */
window.$ = window.$ || function (id) { return typeof id === 'string' ? document.getElementById(id) : id; };
window.$$ = window.$$ || function (selector) { return document.querySelectorAll(selector); };

<%@ Control Language="C#" %>
<span class="separator"> / </span>

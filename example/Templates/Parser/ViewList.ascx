<%@ Control Language="C#" %>
<span class="view">list</span>

<%@ Control Language="C#" Inherits="Telerik.Cms.Web.UI.CacheSubstitutionUserControl" %>
<span id="userControlTime"><%= DateTime.Now.Ticks %></span>

<%@ WebService Language="C#" Class="Example.ValueSelectorService" %>

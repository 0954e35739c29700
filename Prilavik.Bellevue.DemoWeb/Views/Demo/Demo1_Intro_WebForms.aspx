<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<html>
<head>
    <title>Demo 1: introduction (WebForms)</title>
</head>
<body>
    <h1><%= Html.Encode(ViewData["Name"]) %></h1>
    <p class="description"><%= Html.Encode(ViewData["Description"]) %></p>
    <p class="price">Price: <span><%= Html.Encode(ViewData["Price"]) %></span></p>
    <ul>
<% foreach (var name in (string[])ViewData["AllNames"]) { %>
        <li><%= Html.Encode(name) %></li>
<% } %>
    </ul>
</body>
</html>

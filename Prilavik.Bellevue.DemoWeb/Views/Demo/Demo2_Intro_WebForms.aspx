<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<html>
<head>
    <title>Demo 2: introduction (WebForms)</title>
</head>
<body>
    <% var names = (string[])ViewData["AllNames"]; %>
    <h1><%= Html.Encode(ViewData["Name"]) %></h1>
    <p class="description"><%= Html.Encode(ViewData["Description"]) %></p>
    <p class="price">Price: <span><%= Html.Encode(string.Format("{0:0.00}", ViewData["Price"])) %></span></p>
    <p>All <span class="count"><%= names.Length %></span> products: <span class="names"><%= Html.Encode(string.Join(", ", names)) %></span></p>
    <ul class="rows">
<% for (int i = 0; i < names.Length; i++) { %>
        <li class="<%= i % 2 == 0 ? "odd" : "even" %>"><span class="number"><%= i + 1 %></span>. <span class="name"><%= Html.Encode(names[i]) %></span></li>
<% } %>
    </ul>
</body>
</html>

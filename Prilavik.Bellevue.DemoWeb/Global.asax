<%@ Application Codebehind="Global.asax.cs" Inherits="Prilavik.Bellevue.DemoWeb.MvcApplication" Language="C#" %>

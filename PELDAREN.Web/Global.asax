<%@ Application Codebehind="Global.asax.cs" Inherits="PELDAREN.Web.MvcApplication" Language="C#" %>

<%@ Application Codebehind="Global.asax.cs" Inherits="EntRIAServices.Web.Global" Language="C#" %>

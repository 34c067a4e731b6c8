<%@ Application Inherits="Application30.MvcApplication" Language="C#" %>

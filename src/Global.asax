<%@ Application Inherits="GesWork.Global" Language="C#" %>

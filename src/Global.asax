<%@ Application Inherits="CorsEnabledService.Global" Language="C#" %>

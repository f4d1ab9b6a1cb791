<%@ Application Inherits="SpreadsheetService.Global" Language="C#" %>

<%@ Control Language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.modules.component.DateSelect" %>
<%-- DateSelect has no controls and no logic in its code-behind, and no page uses it: it renders nothing. --%>

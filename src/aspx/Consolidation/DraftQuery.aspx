<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Consolidation.DraftQuery" %>
<%@ Register TagPrefix="uc1" TagName="ConsolidateParas" Src="ConsolidateParas.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>合并草表</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblTitle" runat="server">合并草表</asp:Label></h3>
<p><asp:Label id="lblMessage" runat="server"></asp:Label></p>
<uc1:ConsolidateParas id="ConsolidateParas" runat="server"></uc1:ConsolidateParas>
<div id="Div1" runat="server"><asp:Label id="lblRptStyle" runat="server">草表：</asp:Label><asp:DropDownList id="drpRptStyle" runat="server" AutoPostBack="True"><asp:ListItem Value="Complete">完整草表</asp:ListItem><asp:ListItem Value="Simple">简易草表</asp:ListItem></asp:DropDownList></div>
<p><asp:Button id="btnAccept" runat="server" Text="查询"></asp:Button></p>
</form>
</body>
</html>

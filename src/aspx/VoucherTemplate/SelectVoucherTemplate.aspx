<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.VoucherTemplate.SelectVoucherTemplate" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>选择抵销分录模板</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblFirmList" runat="server">选择抵销分录模板</asp:Label></h3>
<asp:Panel id="Panel1" runat="server"><uc1:TableCtlNoNavi id="VoucherTemplateTable" runat="server"></uc1:TableCtlNoNavi></asp:Panel>
<input id="txtFirmID" type="hidden" runat="server"><input id="txtFirmName" type="hidden" runat="server">
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

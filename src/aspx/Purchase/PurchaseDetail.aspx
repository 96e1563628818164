<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Purchase.PurchaseDetail" %>
<%@ Register TagPrefix="uc1" TagName="PurchaseModule" Src="../../modules/control/PurchaseModule.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>采购记录明细</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} .ReadOnlyTxt{background-color:#F0F0F0; border:1px solid #C0C0C0;}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">采购记录明细</asp:Label></h3>
<uc1:PurchaseModule id="PurchaseModuleDetail" runat="server"></uc1:PurchaseModule>
<p><input type="button" value="关闭" onclick="if (window.opener) { window.close(); } else { history.back(); }"></p>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

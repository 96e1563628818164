<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Purchase.PurchaseAdd" %>
<%@ Register TagPrefix="uc1" TagName="PurchaseModule" Src="../../modules/control/PurchaseModule.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>新增采购记录</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">新增采购记录</asp:Label></h3>
<uc1:PurchaseModule id="PurchaseModuleAdd" runat="server"></uc1:PurchaseModule>
<p>
<asp:Button id="BtnSave" runat="server" Text="保存"></asp:Button>
<input type="button" value="返回" onclick="window.location.href='PurchaseList.aspx';">
</p>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Purchase.PurchaseBrowse" %>
<%@ Register TagPrefix="uc1" TagName="TableCtl" Src="../../modules/component/TableCtl.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>采购记录查询</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
<script>
var DetailPage = 'PurchaseDetail.aspx';
var DetailTarget = 'PurchaseDetail';
var DetailFeatures = 'width=560,height=360,resizable=yes,scrollbars=yes';
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">采购记录查询</asp:Label></h3>
<p>单位：<asp:DropDownList id="DropDownList1" runat="server" AutoPostBack="True"></asp:DropDownList></p>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
<uc1:TableCtl id="TableControl" runat="server"></uc1:TableCtl>
</form>
</body>
</html>

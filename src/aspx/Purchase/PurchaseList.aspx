<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Purchase.PurchaseList" %>
<%@ Register TagPrefix="uc1" TagName="TableCtl" Src="../../modules/component/TableCtl.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>采购记录</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
<script>
var DetailPage = 'PurchaseDetail.aspx';
var DetailTarget = 'PurchaseDetail';
var DetailFeatures = 'width=560,height=360,resizable=yes,scrollbars=yes';
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">采购记录</asp:Label></h3>
<p>当前账套：<asp:Label id="Label2" runat="server"></asp:Label></p>
<p><a class="cmd" href="PurchaseAdd.aspx">新增采购记录</a></p>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
<uc1:TableCtl id="TableControl" runat="server"></uc1:TableCtl>
</form>
</body>
</html>

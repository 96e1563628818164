<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.Balance.BalanceResult" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px} td{font-size:9pt}</style>
<script src="../../js/hbbb.js"></script>
<script src="../../js/balance.js"></script>
<title>对账结果</title>
<script>window.addEventListener('load', function () { BalanceShow('txtCellContent', 'BalanceTable'); });</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">对账结果</asp:Label></h3>
<p><asp:Label id="Label2" runat="server">样表：</asp:Label><asp:Label id="labSample" runat="server"></asp:Label>
<asp:Label id="Label3" runat="server">期间：</asp:Label><asp:Label id="labPeriod" runat="server"></asp:Label>
<asp:Label id="Label4" runat="server">抵销关系：</asp:Label><asp:Label id="EliminationRateName" runat="server"></asp:Label>
<asp:Label id="Label5" runat="server">包含本级：</asp:Label><asp:DropDownList id="IsRight" runat="server" AutoPostBack="True"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList></p>
<table id="BalanceTable" border="1" cellspacing="0" cellpadding="2"></table>
<input id="txtCellContent" type="hidden" runat="server">
</form>
</body>
</html>

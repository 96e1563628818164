<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.Balance.BalanceRelation" %>
<%@ Register TagPrefix="hbbb" Namespace="SELSARO.HBBB.WebControls" Assembly="HBBB" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px} td{font-size:9pt}</style>
<script src="../../js/hbbb.js"></script>
<title>选择对账单位</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label9" runat="server">选择对账的单位（至少两个）</asp:Label></h3>
<hbbb:TreeListSelect id="firmList" runat="server"></hbbb:TreeListSelect>
<p><asp:Button id="Button1" runat="server" Text="对账"></asp:Button> <a href="javascript:history.back()">返回</a></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.EliminationVoucher.BalanceDealRuleDetail" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px} td{font-size:9pt}</style>
<script src="../../js/hbbb.js"></script>
<title>差额处理规则</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">差额处理规则</asp:Label></h3>
<uc1:TableCtlNoNavi id="BalanceDealRuleList" runat="server"></uc1:TableCtlNoNavi>
<p><a href="javascript:history.back()">返回</a></p>
</form>
</body>
</html>

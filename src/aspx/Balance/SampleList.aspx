<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.Balance.SampleList" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px} td{font-size:9pt}</style>
<script src="../../js/hbbb.js"></script>
<title>对账</title>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label2" runat="server">对账：选择样表</asp:Label></h3>
<uc1:TableCtlNoNavi id="UC_FirmSelfSampleList" runat="server"></uc1:TableCtlNoNavi>
</form>
</body>
</html>

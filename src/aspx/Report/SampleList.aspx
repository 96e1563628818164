<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Report.SampleList" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>样表下发</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Lab1" runat="server">样表下发</asp:Label></h3>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
<uc1:TableCtlNoNavi id="UC_FirmSelfSampleList" runat="server"></uc1:TableCtlNoNavi>
</form>
</body>
</html>

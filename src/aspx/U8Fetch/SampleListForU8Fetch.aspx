<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.U8Fetch.SampleListForU8Fetch" %>
<%@ Register TagPrefix="uc1" TagName="TableCtl" Src="../../modules/component/TableCtl.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>取数公式定义</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">取数公式定义</asp:Label></h3>
<asp:Panel id="Panel1" runat="server"><uc1:TableCtl id="UC_SampleReportList" runat="server"></uc1:TableCtl></asp:Panel>
</form>
</body>
</html>

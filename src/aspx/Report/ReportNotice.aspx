<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Report.ReportNotice" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>通知单</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3>通知单</h3>
<p><asp:Label id="lblSampleName" runat="server">样表：</asp:Label><asp:Label id="txtSampleName" runat="server"></asp:Label></p>
<p><asp:Label id="lblAssignFirmName" runat="server">下发单位：</asp:Label><asp:Label id="txtAssignFirmName" runat="server"></asp:Label>
<asp:Label id="lblAssignTime" runat="server">下发时间：</asp:Label><asp:Label id="txtAssignTime" runat="server"></asp:Label></p>
<asp:TextBox id="txtNotice" runat="server" TextMode="MultiLine" Rows="12" Columns="70" ReadOnly="True"></asp:TextBox>
</form>
</body>
</html>

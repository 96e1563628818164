<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Report.CreateSampleAssign" %>
<%@ Register TagPrefix="hbbb" Namespace="SELSARO.HBBB.WebControls" Assembly="HBBB" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>新建下发</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label9" runat="server">新建下发</asp:Label></h3>
<table cellpadding="3">
<tr><td><asp:Label id="lblSampleName" runat="server">样表：</asp:Label></td><td><asp:Label id="lblSample" runat="server"></asp:Label></td></tr>
<tr><td valign="top"><asp:Label id="lblAllFirm" runat="server">报告单位：</asp:Label><br><asp:Label id="lblSelectFirm" runat="server"></asp:Label></td><td><hbbb:TreeListSelect id="firmList" runat="server"></hbbb:TreeListSelect></td></tr>
<tr><td><asp:Label id="lblIsAudit" runat="server">审核：</asp:Label></td><td><asp:CheckBox id="IsPass" runat="server" Text="报表须审核通过后上报"></asp:CheckBox></td></tr>
<tr><td valign="top"><asp:Label id="lblReportNotic" runat="server">通知单：</asp:Label></td><td><asp:TextBox id="txtNotice" runat="server" TextMode="MultiLine" Rows="6" Columns="60"></asp:TextBox></td></tr>
</table>
<p><asp:Button id="BtnSave" runat="server" Text="保存"></asp:Button> <input type="button" value="返回" onclick="location='SampleList.aspx'"></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

<%@ Page language="c#" AutoEventWireup="false" Inherits="U8HBBB_860.HBBB.aspx.OffLineClient.ExportFile" %>
<%@ Register TagPrefix="uc1" TagName="PeriodCtrl" Src="../../modules/component/PeriodCtrl.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>导出样表</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label9" runat="server">导出样表到离线客户端</asp:Label></h3>
<table cellpadding="4" style="font-size:9pt">
<tr><td><asp:Label id="lblSampleName" runat="server">样表</asp:Label>：</td><td><asp:DropDownList id="DDLSample" runat="server" AutoPostBack="True"></asp:DropDownList></td></tr>
<tr><td><asp:Label id="lblSampleT" runat="server">样表类型</asp:Label>：</td><td><asp:Label id="lblSampleType" runat="server"></asp:Label>
<asp:TextBox id="txtSampleType" runat="server" style="display:none"></asp:TextBox><asp:TextBox id="Textbox1" runat="server" style="display:none"></asp:TextBox></td></tr>
<tr><td><asp:Label id="lblIsReportData" runat="server">包含报表数据</asp:Label>：</td><td><asp:CheckBox id="includeData" runat="server" AutoPostBack="True"></asp:CheckBox></td></tr>
<tr><td><asp:Label id="lblSelectFirm" runat="server">报告单位</asp:Label>：</td><td><asp:DropDownList id="DDLDataFirm" runat="server" Enabled="False"></asp:DropDownList></td></tr>
<tr><td><asp:Label id="lblPeriod" runat="server">期间</asp:Label>：</td><td><uc1:PeriodCtrl id="periodCtrl" runat="server"></uc1:PeriodCtrl></td></tr>
</table>
<p><asp:Button id="Button1" runat="server" Text="导出"></asp:Button></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

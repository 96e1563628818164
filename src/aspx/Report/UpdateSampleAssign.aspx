<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Report.UpdateSampleAssign" %>
<%@ Register TagPrefix="hbbb" Namespace="SELSARO.HBBB.WebControls" Assembly="HBBB" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>修改下发</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label9" runat="server">修改下发</asp:Label></h3>
<asp:Label id="Label1" runat="server" Visible="False"></asp:Label><asp:Label id="Label2" runat="server" Visible="False"></asp:Label><asp:Label id="Label5" runat="server" Visible="False"></asp:Label><asp:Label id="Label6" runat="server" Visible="False"></asp:Label><asp:Label id="Label7" runat="server" Visible="False"></asp:Label>
<table cellpadding="3">
<tr><td>下发时间：</td><td><asp:Label id="lblDate" runat="server"></asp:Label></td></tr>
<tr><td>样表：</td><td><asp:Label id="lblSample" runat="server"></asp:Label></td></tr>
<tr><td valign="top">报告单位：</td><td><hbbb:TreeListSelect id="firmList" runat="server"></hbbb:TreeListSelect></td></tr>
<tr><td><asp:Label id="lblIsAudit" runat="server">审核：</asp:Label></td><td><asp:CheckBox id="IsPass" runat="server" Text="报表须审核通过后上报"></asp:CheckBox></td></tr>
<tr><td valign="top">通知单：</td><td><asp:TextBox id="txtNotice" runat="server" TextMode="MultiLine" Rows="6" Columns="60"></asp:TextBox></td></tr>
</table>
<asp:TextBox id="tableStamp" runat="server" style="display:none"></asp:TextBox>
<p><asp:Button id="BtnSave" runat="server" Text="保存"></asp:Button> <input type="button" value="返回" onclick="history.back()"></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

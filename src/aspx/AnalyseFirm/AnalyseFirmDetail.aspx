<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.AnalyseFirm.AnalyseFirmDetail" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>分析账套</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} .LabelMessageError{color:red} .LabelMessageInfo{color:blue}</style>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblFirmDetail" runat="server">分析账套</asp:Label></h3>
<table cellpadding="3" border="0">
<tr><td><asp:Label id="lblFirmName" runat="server">账套：</asp:Label></td><td><asp:TextBox id="txtFirmName" runat="server" ReadOnly="True" Width="200px"></asp:TextBox></td></tr>
<tr><td><asp:Label id="lblDbName" runat="server">私有库注册编码：</asp:Label></td><td><asp:TextBox id="txtDbCode" runat="server" ReadOnly="True" Width="200px"></asp:TextBox></td></tr>
<tr><td><asp:Label id="lblStatus" runat="server">状态：</asp:Label></td><td><asp:TextBox id="txtStutas" runat="server" ReadOnly="True" Width="200px"></asp:TextBox></td></tr>
</table>
<p><asp:Button id="btnReturn" runat="server" Text="返回"></asp:Button></p>
<p><asp:Label id="lblMessage" runat="server" CssClass="LabelMessageInfo"></asp:Label></p>
</form>
</body>
</html>

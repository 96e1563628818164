<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.AnalyseFirm.AnalyseFirmResDetail" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>分析账套资源</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} .LabelMessageError{color:red} .LabelMessageInfo{color:blue}</style>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblCaption" runat="server">分析账套资源</asp:Label></h3>
<table cellpadding="3" border="0">
<tr><td><asp:Label id="lblFirmCode" runat="server">账套编码：</asp:Label></td><td><asp:TextBox id="txtFirmCode" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td><asp:Label id="lblFirmName" runat="server">账套名称：</asp:Label></td><td><asp:TextBox id="txtFirmName" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td><asp:Label id="lblDbCode" runat="server">私有库注册编码：</asp:Label></td><td><asp:TextBox id="txtDbCode" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
</table>
<asp:DataGrid id="dgrFirmResDetail" runat="server" AutoGenerateColumns="False" CellPadding="3" BorderColor="#A0B4CC">
	<HeaderStyle BackColor="#DBE7F6"></HeaderStyle>
	<Columns>
		<asp:BoundColumn DataField="ResType" HeaderText="资源"></asp:BoundColumn>
		<asp:BoundColumn DataField="ResName" HeaderText="名称"></asp:BoundColumn>
		<asp:BoundColumn DataField="ResInfo" HeaderText="位置"></asp:BoundColumn>
		<asp:BoundColumn DataField="Status" HeaderText="状态（O 在用，F 停用）"></asp:BoundColumn>
	</Columns>
</asp:DataGrid>
<p><asp:Button id="btnReturn" runat="server" Text="返回"></asp:Button></p>
<p><asp:Label id="lblMessage" runat="server" CssClass="LabelMessageInfo"></asp:Label></p>
</form>
</body>
</html>

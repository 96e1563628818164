<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.PrivateDB.DbFirmsDetails" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>使用私有数据库的账套</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} .LabelMessageError{color:red} .LabelMessageInfo{color:blue} .ReadOnlyTxt{background:#eeeeee}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblDbFirm" runat="server">使用私有数据库的账套</asp:Label></h3>
<table cellpadding="3" border="0">
<tr><td><asp:Label id="lblDbCode" runat="server">注册编码：</asp:Label></td><td><asp:TextBox id="txtDbCode" runat="server" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox></td></tr>
<tr><td><asp:Label id="lblComputer" runat="server">计算机名：</asp:Label></td><td><asp:TextBox id="txtComputer" runat="server" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox></td></tr>
<tr><td><asp:Label id="lblInstance" runat="server">实例名：</asp:Label></td><td><asp:TextBox id="txtInstance" runat="server" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox></td></tr>
<tr><td><asp:Label id="lblDbName" runat="server">数据库名：</asp:Label></td><td><asp:TextBox id="txtDbName" runat="server" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox></td></tr>
</table>
<asp:DataGrid id="dgrDbFirms" runat="server" AutoGenerateColumns="False" CellPadding="3" BorderColor="#A0B4CC">
	<HeaderStyle BackColor="#DBE7F6"></HeaderStyle>
	<Columns>
		<asp:BoundColumn DataField="FirmCode" HeaderText="账套编码"></asp:BoundColumn>
		<asp:BoundColumn DataField="FirmName" HeaderText="账套名称"></asp:BoundColumn>
		<asp:BoundColumn DataField="Status" HeaderText="状态"></asp:BoundColumn>
	</Columns>
</asp:DataGrid>
<p><a href="PrivateDBList.aspx">返回</a></p>
<p><asp:Label id="lblMessage" runat="server" CssClass="LabelMessageInfo"></asp:Label></p>
</form>
</body>
</html>

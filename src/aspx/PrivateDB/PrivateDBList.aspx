<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.PrivateDB.DBParasList" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>私有数据库</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} .LabelMessageError{color:red} .LabelMessageInfo{color:blue} .ReadOnlyTxt{background:#eeeeee}</style>
<script src="../../js/hbbb.js"></script>
<script>var DetailPage = 'PrivateDBDetails.aspx';</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblDbList" runat="server">私有数据库</asp:Label></h3>
<p><asp:Button id="btnAdd" runat="server" Text="增加"></asp:Button> （双击一行查看；账套数链接到使用它的账套）</p>
<asp:DataGrid id="dgrDbRegister" runat="server" AutoGenerateColumns="False" DataKeyField="DbRegisterID" CellPadding="3" BorderColor="#A0B4CC">
	<HeaderStyle BackColor="#DBE7F6"></HeaderStyle>
	<Columns>
		<asp:HyperLinkColumn HeaderText="修改" Text="修改" DataNavigateUrlField="DbRegisterID" DataNavigateUrlFormatString="PrivateDBModify.aspx?DbRegisterID={0}"></asp:HyperLinkColumn>
		<asp:ButtonColumn CommandName="Delete" HeaderText="删除" Text="删除"></asp:ButtonColumn>
		<asp:BoundColumn DataField="DbRegisterCode" HeaderText="注册编码"></asp:BoundColumn>
		<asp:BoundColumn DataField="Computer" HeaderText="计算机名"></asp:BoundColumn>
		<asp:BoundColumn DataField="Instance" HeaderText="实例名"></asp:BoundColumn>
		<asp:BoundColumn DataField="DBName" HeaderText="数据库名"></asp:BoundColumn>
		<asp:HyperLinkColumn HeaderText="账套数" DataTextField="FirmCount" DataNavigateUrlField="DbRegisterCode" DataNavigateUrlFormatString="DbFirmsDetails.aspx?DbRegisterCode={0}"></asp:HyperLinkColumn>
		<asp:BoundColumn DataField="Memo" HeaderText="说明"></asp:BoundColumn>
	</Columns>
</asp:DataGrid>
<p><asp:Label id="lblMessage" runat="server" CssClass="LabelMessageInfo"></asp:Label></p>
</form>
</body>
</html>

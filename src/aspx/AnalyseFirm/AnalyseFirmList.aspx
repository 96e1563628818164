<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.AnalyseFirm.AnalyseFirmList" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>分析账套</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} .LabelMessageError{color:red} .LabelMessageInfo{color:blue}</style>
<script src="../../js/hbbb.js"></script>
<script>var DetailPage = 'AnalyseFirmDetail.aspx';</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblFirmList" runat="server">分析账套</asp:Label></h3>
<p><asp:Button id="btnAdd" runat="server" Text="增加"></asp:Button> （双击一行查看）</p>
<asp:DataGrid id="dgrFirmList" runat="server" AutoGenerateColumns="False" DataKeyField="FirmCode" CellPadding="3" BorderColor="#A0B4CC">
	<HeaderStyle BackColor="#DBE7F6"></HeaderStyle>
	<Columns>
		<asp:ButtonColumn CommandName="StartOrStop" HeaderText="启用/停用" Text="启用"></asp:ButtonColumn>
		<asp:ButtonColumn CommandName="Delete" HeaderText="删除" Text="删除"></asp:ButtonColumn>
		<asp:BoundColumn DataField="FirmCode" HeaderText="账套编码"></asp:BoundColumn>
		<asp:BoundColumn DataField="FirmName" HeaderText="账套名称"></asp:BoundColumn>
		<asp:BoundColumn DataField="DbRegisterCode" HeaderText="私有库注册编码"></asp:BoundColumn>
		<asp:BoundColumn DataField="Status" HeaderText="状态"></asp:BoundColumn>
		<asp:BoundColumn DataField="DBName" HeaderText="数据库名"></asp:BoundColumn>
	</Columns>
</asp:DataGrid>
<p><asp:Label id="lblMessage" runat="server" CssClass="LabelMessageInfo"></asp:Label></p>
</form>
</body>
</html>

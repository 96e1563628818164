<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.AnalyseFirm.AnalyseFirmResList" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>分析账套资源</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} .LabelMessageError{color:red} .LabelMessageInfo{color:blue}</style>
<script src="../../js/hbbb.js"></script>
<script>var DetailPage = 'AnalyseFirmResDetail.aspx';</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblResList" runat="server">分析账套资源</asp:Label></h3>
<p>（双击一行查看账套的资源）</p>
<asp:DataGrid id="dgrFirmResList" runat="server" AutoGenerateColumns="False" CellPadding="3" BorderColor="#A0B4CC">
	<HeaderStyle BackColor="#DBE7F6"></HeaderStyle>
	<Columns>
		<asp:BoundColumn DataField="FirmID" HeaderText="账套编码"></asp:BoundColumn>
		<asp:BoundColumn DataField="FirmName" HeaderText="账套名称"></asp:BoundColumn>
		<asp:BoundColumn DataField="DbRegisterCode" HeaderText="私有库注册编码"></asp:BoundColumn>
		<asp:BoundColumn DataField="Computer" HeaderText="服务器"></asp:BoundColumn>
		<asp:BoundColumn DataField="DBName" HeaderText="数据库名"></asp:BoundColumn>
		<asp:BoundColumn DataField="Status" HeaderText="状态"></asp:BoundColumn>
	</Columns>
</asp:DataGrid>
<p><asp:Label id="lblMessage" runat="server" CssClass="LabelMessageInfo"></asp:Label></p>
</form>
</body>
</html>

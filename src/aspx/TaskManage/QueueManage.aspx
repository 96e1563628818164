<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.TaskManage.QueueManage" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>队列时间段</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblOperation" runat="server">队列时间段</asp:Label></h3>
<p><asp:Label id="lblMessage" runat="server"></asp:Label></p>
<p><asp:Button id="btnAdd" runat="server" Text="增加"></asp:Button> <asp:Button id="btnReturn" runat="server" Text="返回"></asp:Button></p>
<asp:DataGrid id="dgrTimeSpans" runat="server" AutoGenerateColumns="False" DataKeyField="TimeSpanID" CellPadding="3" BorderWidth="1">
<Columns>
<asp:HyperLinkColumn Text="修改" DataNavigateUrlField="TimeSpanID" DataNavigateUrlFormatString="QueueModify.aspx?TimeSpanId={0}"></asp:HyperLinkColumn>
<asp:ButtonColumn Text="删除" CommandName="Delete"></asp:ButtonColumn>
<asp:BoundColumn DataField="StartTime" HeaderText="开始时间"></asp:BoundColumn>
<asp:BoundColumn DataField="EndTime" HeaderText="结束时间"></asp:BoundColumn>
<asp:BoundColumn DataField="QueueDescription" HeaderText="说明"></asp:BoundColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>

<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.TaskManage.TaskList" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>任务队列</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblJobList" runat="server">任务队列</asp:Label></h3>
<p><asp:Label id="lblMessage" runat="server"></asp:Label></p>
<p><asp:Button id="btnTaskQuery" runat="server" Text="查询任务"></asp:Button> <asp:Button id="btnTaskAdjust" runat="server" Text="调整顺序"></asp:Button> <asp:Button id="btnQueueManage" runat="server" Text="队列时间段"></asp:Button></p>
<asp:DataGrid id="dgrJobList" runat="server" AutoGenerateColumns="False" DataKeyField="TaskId" CellPadding="3" BorderWidth="1">
<Columns>
<asp:ButtonColumn Text="删除" CommandName="Delete"></asp:ButtonColumn>
<asp:BoundColumn DataField="TaskName" HeaderText="任务"></asp:BoundColumn>
<asp:BoundColumn DataField="SubmittedBy" HeaderText="提交人"></asp:BoundColumn>
<asp:BoundColumn DataField="SubmitFirm" HeaderText="单位"></asp:BoundColumn>
<asp:BoundColumn DataField="SubmitTime" HeaderText="提交时间"></asp:BoundColumn>
<asp:BoundColumn DataField="Status" HeaderText="状态"></asp:BoundColumn>
<asp:BoundColumn DataField="Message" HeaderText="结果"></asp:BoundColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>

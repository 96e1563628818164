<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.TaskManage.TaskQuery" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>查询任务</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblQuery" runat="server">查询任务</asp:Label></h3>
<p><asp:Label id="lblMessage" runat="server"></asp:Label></p>
<p><asp:Label id="lblCondition" runat="server">条件：</asp:Label>
<asp:Label id="lblSubmittedBy" runat="server">提交人</asp:Label><asp:DropDownList id="drpSubmittedBy" runat="server"></asp:DropDownList>
<asp:Label id="lblCategory" runat="server">任务</asp:Label><asp:DropDownList id="drpCategory" runat="server"></asp:DropDownList>
<asp:Label id="lblStatus" runat="server">状态</asp:Label><asp:DropDownList id="drpStatus" runat="server"></asp:DropDownList>
<asp:Button id="btnQuery" runat="server" Text="查询"></asp:Button> <asp:Button id="btnReturn" runat="server" Text="返回"></asp:Button></p>
<p><asp:Label id="lblResult" runat="server">结果</asp:Label></p>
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

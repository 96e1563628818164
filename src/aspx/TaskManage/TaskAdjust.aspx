<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.SystemSetting.TaskAdjust" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>调整任务顺序</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblQueueJustify" runat="server">调整等待任务的执行顺序</asp:Label></h3>
<p><asp:Label id="lblMessage" runat="server"></asp:Label></p>
<table><tr><td><asp:ListBox id="lstQueueMembers" runat="server" Rows="10" Width="520px"></asp:ListBox></td>
<td><asp:ImageButton id="imgUp" runat="server" ImageUrl="../../../Image/hbbb/up.gif" AlternateText="上移"></asp:ImageButton><br><asp:ImageButton id="imgDown" runat="server" ImageUrl="../../../Image/hbbb/down.gif" AlternateText="下移"></asp:ImageButton></td></tr></table>
<p><asp:Label id="lblNote" runat="server">选中一个任务后上移或下移。</asp:Label></p>
<p><asp:Button id="btnReturn" runat="server" Text="返回"></asp:Button></p>
</form>
</body>
</html>

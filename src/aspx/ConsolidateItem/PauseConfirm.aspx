<%@ Page language="c#" AutoEventWireup="false" Inherits="U8HBBB_860.HBBB.aspx.ConsolidateItem.PauseConfirm" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>停用确认</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="MessageTitle" runat="server">停用确认</asp:Label></h3>
<p><asp:Label id="MessageContent" runat="server">确实要停用此合并科目吗？</asp:Label></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
<p><asp:Button id="BtnSave" runat="server" Text="确定" OnClientClick="window.returnValue='Y';window.close();return false;"></asp:Button>
<input type="button" value="取消" onclick="window.returnValue='N';window.close()"></p>
</form>
</body>
</html>

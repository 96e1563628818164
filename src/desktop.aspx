<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.desktop" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>desktop</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8"></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Label id="Label1" runat="server">欢迎使用合并报表。请在左侧选择功能。</asp:Label>
</form>
</body>
</html>

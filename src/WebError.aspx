<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.WebError" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>错误</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8"></head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="LabTitle" runat="server"></asp:Label></h3>
<table>
<tr><td>错误号：</td><td><asp:Label id="LabID" runat="server"></asp:Label></td></tr>
<tr><td><asp:Label id="Label2" runat="server">错误原因：</asp:Label></td><td><asp:Label id="LabCause" runat="server"></asp:Label></td></tr>
<tr><td><asp:Label id="Label5" runat="server">解决办法：</asp:Label></td><td><asp:Label id="LabResolve" runat="server"></asp:Label></td></tr>
<tr><td>联系人：</td><td><asp:Label id="LabPerson" runat="server"></asp:Label></td></tr>
</table>
</form>
</body>
</html>

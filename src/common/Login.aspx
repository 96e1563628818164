<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.common.Login" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>合并报表 - 登录</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8"></head>
<body>
<form id="Form1" method="post" runat="server">
<table align="center" style="margin-top:80px">
  <tr><td colspan="2"><h3>合并报表 登录</h3></td></tr>
  <tr><td><asp:Label id="Label1" runat="server">数据库服务器</asp:Label></td><td><asp:TextBox id="txtDBServer" runat="server"></asp:TextBox></td></tr>
  <tr><td><asp:Label id="Label2" runat="server">sa 密码</asp:Label></td><td><asp:TextBox id="txtPWD" runat="server" TextMode="Password"></asp:TextBox></td></tr>
  <tr><td><asp:Label id="Label3" runat="server">账套数据库</asp:Label></td><td><asp:TextBox id="TxtAcc" runat="server"></asp:TextBox></td></tr>
  <tr><td></td><td><asp:Button id="BtnOK" runat="server" Text="登录"></asp:Button></td></tr>
</table>
</form>
</body>
</html>

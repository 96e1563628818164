<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.OperateFirmSelect.OperateFirmSelect" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>操作账套选择</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8"></head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label9" runat="server">操作账套选择</asp:Label></h3>
<asp:RadioButtonList id="RadioFirmList" runat="server"></asp:RadioButtonList>
<asp:Button id="BtnSave" runat="server" Text="保存"></asp:Button>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

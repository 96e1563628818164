<%@ Page language="c#" AutoEventWireup="false" Inherits="WebApplicationTest.SelectControlTest" %>
<%@ Register TagPrefix="uc1" TagName="ListSelect" Src="../modules/component/ListSelect.ascx" %>
<%@ Register TagPrefix="uc1" TagName="TreeListSelect" Src="../modules/component/TreeListSelect.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>选择控件测试</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<script src="../js/hbbb.js"></script></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:ListSelect id="myList1" runat="server"></uc1:ListSelect>
<uc1:TreeListSelect id="myTree1" runat="server"></uc1:TreeListSelect>
<asp:Button id="Button1" runat="server" Text="确定"></asp:Button>
<asp:TextBox id="txtResult" runat="server" Width="400px"></asp:TextBox>
</form>
</body>
</html>

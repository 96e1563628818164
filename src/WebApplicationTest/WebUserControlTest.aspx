<%@ Page language="c#" AutoEventWireup="false" Inherits="WebApplicationTest.WebForm1" %>
<%@ Register TagPrefix="uc1" TagName="PeriodCtrl" Src="../modules/component/PeriodCtrl.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>期间控件测试</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<script src="../js/hbbb.js"></script></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:PeriodCtrl id="myPeriod1" runat="server"></uc1:PeriodCtrl>
<asp:Button id="Button1" runat="server" Text="确定"></asp:Button>
<asp:TextBox id="txtResult" runat="server" Width="400px"></asp:TextBox>
</form>
</body>
</html>

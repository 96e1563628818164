<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Consolidation.Consolidation" %>
<%@ Register TagPrefix="uc1" TagName="ConsolidateParas" Src="ConsolidateParas.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>合并计算</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblTitle" runat="server">合并计算</asp:Label></h3>
<p><asp:Label id="lblMessage" runat="server"></asp:Label></p>
<uc1:ConsolidateParas id="ConsParas" runat="server"></uc1:ConsolidateParas>
<p><asp:RadioButtonList id="RadCalcType" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="0" Selected="True">全部重算</asp:ListItem><asp:ListItem Value="1">选择计算</asp:ListItem></asp:RadioButtonList></p>
<p><asp:Label id="lblMsgReceiver" runat="server">排队执行完成后通知：</asp:Label>
<asp:Label id="lblMobil" runat="server">手机</asp:Label> <asp:TextBox id="txtMobil" runat="server"></asp:TextBox>
<asp:RegularExpressionValidator id="RegularExpressionValidator1" runat="server" ControlToValidate="txtMobil" ValidationExpression="\d{0,20}" ErrorMessage="手机号码不正确">*</asp:RegularExpressionValidator>
<asp:Label id="lblEmail" runat="server">邮件</asp:Label> <asp:TextBox id="txtEmail" runat="server"></asp:TextBox>
<asp:RegularExpressionValidator id="RegularExpressionValidator2" runat="server" ControlToValidate="txtEmail" ValidationExpression="\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="邮件地址不正确">*</asp:RegularExpressionValidator></p>
<asp:ValidationSummary id="ValidationSummary1" runat="server"></asp:ValidationSummary>
<p><asp:Button id="btnConsolidate" runat="server" Text="立即合并"></asp:Button> <asp:Button id="btnSubmmit" runat="server" Text="提交到队列"></asp:Button></p>
</form>
</body>
</html>

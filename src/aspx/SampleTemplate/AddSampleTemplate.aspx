<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.SampleTemplate.AddSampleTemplate" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>样表模板</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblAddTitle" runat="server">新增模板</asp:Label><asp:Label id="lblModiTitle" runat="server">模板改名</asp:Label></h3>
<p><asp:Label id="lblSelectUploadFile" runat="server">模板名称</asp:Label>：<asp:TextBox id="txtName" runat="server" Columns="40" MaxLength="50"></asp:TextBox>
<asp:RequiredFieldValidator id="RequiredFieldValidator1" runat="server" ControlToValidate="txtName" Display="Dynamic" ErrorMessage="请输入模板名称。">*</asp:RequiredFieldValidator>
<asp:RegularExpressionValidator id="RegularExpressionValidator1" runat="server" ControlToValidate="txtName" Display="Dynamic" ValidationExpression="[^\x27\x22\x3C\x3E\x26%]*" ErrorMessage="模板名称不能含有引号、尖括号、和号或百分号。">*</asp:RegularExpressionValidator></p>
<asp:ValidationSummary id="ValidationSummary1" runat="server" ForeColor="#C00000" DisplayMode="List"></asp:ValidationSummary>
<p><asp:Button id="BtnSave" runat="server" Text="保存"></asp:Button>
<input type="button" value="返回" onclick="window.location.href='SampleTemplateList.aspx';"></p>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

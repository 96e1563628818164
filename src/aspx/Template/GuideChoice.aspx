<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Template.TemplateGuid" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>建表向导</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="labTitle" runat="server">建表向导：样表属性</asp:Label></h3>
<table cellpadding="4" style="font-size:9pt">
<tr><td><asp:Label id="labSampleName" runat="server">样表名称</asp:Label>：</td><td><asp:TextBox id="txtSampleName" runat="server" Columns="40" MaxLength="50"></asp:TextBox>
<asp:RequiredFieldValidator id="RequiredFieldValidator2" runat="server" ControlToValidate="txtSampleName" Display="Dynamic" ErrorMessage="请输入样表名称。">*</asp:RequiredFieldValidator>
<asp:RegularExpressionValidator id="RegularExpressionValidator1" runat="server" ControlToValidate="txtSampleName" Display="Dynamic" ValidationExpression="[^\x27\x22\x3C\x3E\x26%]*" ErrorMessage="样表名称不能含有引号、尖括号、和号或百分号。">*</asp:RegularExpressionValidator></td></tr>
<tr><td><asp:Label id="labType" runat="server">样表类型</asp:Label>：</td><td><asp:DropDownList id="lstType" runat="server">
<asp:ListItem Value="Y">年报</asp:ListItem><asp:ListItem Value="H">半年报</asp:ListItem><asp:ListItem Value="S">季报</asp:ListItem><asp:ListItem Value="M" Selected="True">月报</asp:ListItem><asp:ListItem Value="D">日报</asp:ListItem>
</asp:DropDownList></td></tr>
<tr><td valign="top"><asp:Label id="Label1" runat="server">说明</asp:Label>：</td><td><asp:TextBox id="txtDescribe" runat="server" Columns="50" Rows="3" TextMode="MultiLine"></asp:TextBox>
<asp:RegularExpressionValidator id="RegularExpressionValidator2" runat="server" ControlToValidate="txtDescribe" Display="Dynamic" ValidationExpression="[^\x3C\x3E]*" ErrorMessage="说明不能含有尖括号。">*</asp:RegularExpressionValidator></td></tr>
</table>
<asp:ValidationSummary id="ValidationSummary1" runat="server" ForeColor="#C00000" DisplayMode="List"></asp:ValidationSummary>
<p><input type="button" value="上一步" onclick="window.location.href='GuideIntro.aspx';"> <asp:Button id="BtnExcute" runat="server" Text="建立样表"></asp:Button></p>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

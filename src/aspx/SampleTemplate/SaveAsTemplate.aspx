<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.SampleTemplate.SaveAsTemplate" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>另存为模板</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label2" runat="server">另存为模板</asp:Label></h3>
<p><asp:Label id="lblSelectUploadFile" runat="server">模板名称</asp:Label>：<asp:TextBox id="txtName" runat="server" Columns="40" MaxLength="50"></asp:TextBox></p>
<p><asp:Label id="lblDescription" runat="server">已有的模板</asp:Label>：<br><asp:ListBox id="lstAllTemplate" runat="server" Rows="8" Width="300px"></asp:ListBox></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

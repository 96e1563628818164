<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Sample.DefineComplexIndex" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>定义复合指标</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3>定义复合指标</h3>
<p><asp:Label id="Label3" runat="server">单位</asp:Label>：<asp:TextBox id="txtFirm" runat="server" ReadOnly="True"></asp:TextBox>
<asp:Label id="Label4" runat="server">样表</asp:Label>：<asp:TextBox id="txtSample" runat="server" ReadOnly="True"></asp:TextBox></p>
<input type="hidden" id="txtIndexData" runat="server">
<p>样表格式在表格控件中编辑；此浏览器中没有表格控件，页面只带着编辑所需的数据。</p>
<p><input type="button" value="关闭" onclick="HbbbSampleEditorClose();"></p>
</form>
<script>HbbbSampleEditor('DefineComplexIndex');</script>
</body>
</html>

<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.DefineFormula.DefineFormula" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>定义计算公式</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label2" runat="server">定义计算公式</asp:Label></h3>
<p><asp:Label id="Label1" runat="server">样表</asp:Label>：<asp:TextBox id="txtSampleName" runat="server" ReadOnly="True"></asp:TextBox>
类型：<asp:TextBox id="txtSampleType" runat="server" ReadOnly="True" Columns="8"></asp:TextBox></p>
<input type="hidden" id="txtFormulaData" runat="server">
<input type="hidden" id="txtConsolidateSheet" runat="server">
<input type="hidden" id="txtAliasToCoor" runat="server">
<p>样表格式在表格控件中编辑；此浏览器中没有表格控件，页面只带着编辑所需的数据。</p>
<p><input type="button" value="关闭" onclick="HbbbSampleEditorClose();"></p>
</form>
<script>HbbbSampleEditor('DefineFormula');</script>
</body>
</html>

<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Sample.SampleSheetAttrib" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>表页属性</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="labTitle" runat="server">表页属性</asp:Label></h3>
<table cellpadding="4" style="font-size:9pt">
<tr><td><asp:Label id="labSampleName" runat="server">样表名称</asp:Label>：</td><td><asp:TextBox id="txtSampleName" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td><asp:Label id="labDir" runat="server">表页名称</asp:Label>：</td><td><asp:TextBox id="txtSheetName" runat="server"></asp:TextBox></td></tr>
<tr><td>表页标志：</td><td>
<input type="radio" id="HSymbolRadio" name="Symbol" value="H" runat="server">合并表
<input type="radio" id="GSymbolRadio" name="Symbol" value="G" runat="server">个别表
<input type="radio" id="JSymbolRadio" name="Symbol" value="J" runat="server">J
<input type="radio" id="FSymbolRadio" name="Symbol" value="F" runat="server">F
</td></tr>
</table>
<p><input type="button" value="确定" onclick="window.returnValue = document.getElementById('txtSheetName').value; window.close();"> <input type="button" value="取消" onclick="window.close();"></p>
</form>
</body>
</html>

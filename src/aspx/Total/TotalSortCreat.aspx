<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Total.CreatTotalSort" %>
<%@ Register TagPrefix="hbbb" Namespace="SELSARO.HBBB.WebControls" Assembly="HBBB" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>新建汇总分类</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">新建汇总分类</asp:Label></h3>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
<table cellpadding="3">
<tr><td align="right"><asp:Label id="Label2" runat="server">样表：</asp:Label></td><td><asp:TextBox id="txtSampleName" runat="server" ReadOnly="True"></asp:TextBox>
<asp:Label id="Label3" runat="server">类型：</asp:Label><asp:TextBox id="txtSampleType" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="Label4" runat="server">分类名称：</asp:Label></td><td><asp:TextBox id="txtTotalSortName" runat="server"></asp:TextBox>
<asp:RequiredFieldValidator id="rfvName" runat="server" ControlToValidate="txtTotalSortName" ErrorMessage="请输入分类名称">*</asp:RequiredFieldValidator></td></tr>
<tr><td align="right" valign="top"><asp:Label id="Label5" runat="server">单位：</asp:Label></td><td><hbbb:TreeListSelect id="TreeListSelect1" runat="server"></hbbb:TreeListSelect></td></tr>
</table>
<asp:TextBox id="TextBox1" runat="server" Visible="False"></asp:TextBox><asp:TextBox id="TextBox2" runat="server" Visible="False"></asp:TextBox><asp:TextBox id="TextBox3" runat="server" Visible="False"></asp:TextBox>
<input id="txtSampleID" type="hidden" runat="server">
<asp:ValidationSummary id="ValidationSummary1" runat="server"></asp:ValidationSummary>
<p><asp:Button id="btnAdd" runat="server" Text="保存"></asp:Button> <input type="button" value="返回" onclick="location.href='TotalSort.aspx?SampleID=' + encodeURIComponent(document.getElementById('txtSampleID').value)"></p>
</form>
</body>
</html>

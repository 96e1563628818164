<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Consolidation.InvestRightQueryWorkPara" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>投资和权益</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label2" runat="server">投资和权益</asp:Label></h3>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
<table cellpadding="3">
<tr><td align="right"><asp:Label id="lblSampleName" runat="server">样表：</asp:Label></td><td><asp:TextBox id="txtSampleName" runat="server" ReadOnly="True"></asp:TextBox></td>
<td align="right"><asp:Label id="Label1" runat="server">类型：</asp:Label></td><td><asp:TextBox id="txtSampleType" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="lblSortName" runat="server">合并分类：</asp:Label></td><td><asp:TextBox id="txtSortName" runat="server" ReadOnly="True"></asp:TextBox></td>
<td align="right"><asp:Label id="lblPeriod" runat="server">会计期间：</asp:Label></td><td><asp:TextBox id="txtPeriod" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td align="right"><asp:Label id="lblParentFirmName" runat="server">母公司：</asp:Label></td><td colspan="3"><asp:TextBox id="txtFatherFirmName" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
<tr><td align="right" valign="top"><asp:Label id="Label3" runat="server">合并范围：</asp:Label></td><td colspan="3"><asp:ListBox id="ListBoxFirmRange" runat="server" Rows="8" Width="260px"></asp:ListBox></td></tr>
</table>
<p><input type="button" value="查询投资和权益" onclick="if (GetAssistantData('InvestRightQuery', 'HasWorkPara') == 'T') location.href='InvestRightTableQuery.aspx'"></p>
</form>
</body>
</html>

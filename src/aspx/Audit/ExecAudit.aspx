<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Audit.ExecAudit" %>
<%@ Register TagPrefix="uc1" TagName="PeriodCtrl" Src="../../modules/component/PeriodCtrl.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>审核执行</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body,table{font-size:9pt} h3{margin:4px 0 8px 0} td{padding:3px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">审核执行</asp:Label></h3>
<table>
<tr><td><asp:Label id="Label2" runat="server">样表：</asp:Label></td><td><asp:DropDownList id="DDLSampleName" runat="server" AutoPostBack="True"></asp:DropDownList>
<asp:Label id="Label3" runat="server">类型：</asp:Label><asp:Label id="lblSampleType" runat="server"></asp:Label><asp:TextBox id="txtSampleType" runat="server" style="display:none"></asp:TextBox></td></tr>
<tr><td><asp:Label id="Label4" runat="server">期间：</asp:Label></td><td><uc1:PeriodCtrl id="periodCtrl" runat="server"></uc1:PeriodCtrl></td></tr>
<tr><td><asp:Label id="Label5" runat="server">审核对象：</asp:Label></td><td><asp:DropDownList id="DDLReportType" runat="server" AutoPostBack="True">
<asp:ListItem Value="0" Selected="True">报告单位的报表</asp:ListItem><asp:ListItem Value="1">合并结果</asp:ListItem></asp:DropDownList></td></tr>
<tr><td><asp:Label id="lblConSort" runat="server">合并分类：</asp:Label></td><td><asp:DropDownList id="DDLConSort" runat="server" Enabled="False"></asp:DropDownList></td></tr>
</table>
<p><asp:Button id="btnAudit" runat="server" Text="下一步"></asp:Button></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Audit.AuditResult" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<%@ Register TagPrefix="uc1" TagName="PeriodCtrl" Src="../../modules/component/PeriodCtrl.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>审核结果查询</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body,table{font-size:9pt} h3{margin:4px 0 8px 0} td{padding:3px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">审核结果查询</asp:Label></h3>
<table>
<tr><td><asp:Label id="lblSampleName" runat="server">样表：</asp:Label></td><td><asp:DropDownList id="DDLSampleName" runat="server" AutoPostBack="True"></asp:DropDownList>
<asp:Label id="lblSampleT" runat="server">类型：</asp:Label><asp:Label id="lblSampleType" runat="server"></asp:Label><asp:TextBox id="txtSampleType" runat="server" style="display:none"></asp:TextBox></td></tr>
<tr><td><asp:Label id="lblPeriod" runat="server">期间：</asp:Label></td><td><uc1:PeriodCtrl id="periodCtrl" runat="server"></uc1:PeriodCtrl></td></tr>
<tr><td><asp:Label id="lblReportType" runat="server">记录类型：</asp:Label></td><td><asp:DropDownList id="DDLReportType" runat="server" AutoPostBack="True">
<asp:ListItem Value="0" Selected="True">公式审核（报告单位）</asp:ListItem><asp:ListItem Value="1">错误审核信息（合并结果）</asp:ListItem></asp:DropDownList>
<asp:Label id="lblSearchType" runat="server">查询：</asp:Label><asp:DropDownList id="DDLSearchType" runat="server" AutoPostBack="True">
<asp:ListItem Value="0" Selected="True">未通过的单位</asp:ListItem><asp:ListItem Value="1">按公式通过的单位</asp:ListItem></asp:DropDownList></td></tr>
<tr><td><asp:Label id="lblAuditCon" runat="server">审核公式：</asp:Label></td><td><asp:DropDownList id="DDLFormulaName" runat="server" Enabled="False"></asp:DropDownList>
<asp:Button id="btnSearch" runat="server" Text="查询"></asp:Button></td></tr>
</table>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
<uc1:TableCtlNoNavi id="UC_AuditResultList" runat="server"></uc1:TableCtlNoNavi>
</form>
</body>
</html>

<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Report.ReportStateList" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<%@ Register TagPrefix="uc1" TagName="PeriodCtrl" Src="../../modules/component/PeriodCtrl.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>报表状态管理</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">报表状态管理</asp:Label></h3>
<p><asp:Label id="lblSampleName" runat="server">样表：</asp:Label><asp:Label id="lblSampleValue" runat="server"></asp:Label>
<asp:Label id="lblSampleType" runat="server">类型：</asp:Label><asp:Label id="lblSampleClass" runat="server"></asp:Label></p>
<p><asp:Label id="lblPeriod" runat="server">期间：</asp:Label><uc1:PeriodCtrl id="periodCtrl" runat="server"></uc1:PeriodCtrl>
<asp:Label id="StateSelect" runat="server">状态：</asp:Label><asp:DropDownList id="DDLStateSelect" runat="server" AutoPostBack="True">
<asp:ListItem Value="8">全部</asp:ListItem><asp:ListItem Value="0">未填报</asp:ListItem><asp:ListItem Value="1">已填报</asp:ListItem><asp:ListItem Value="2">审核未通过</asp:ListItem>
<asp:ListItem Value="3">已上报</asp:ListItem><asp:ListItem Value="4">取消上报</asp:ListItem><asp:ListItem Value="5">强制上报</asp:ListItem><asp:ListItem Value="6">申请取消上报</asp:ListItem><asp:ListItem Value="7">已封账</asp:ListItem></asp:DropDownList>
<asp:Button id="btnSearch" runat="server" Text="查询"></asp:Button>
<input id="btnBack" type="button" value="返回" runat="server" onclick="location='SampleStateList.aspx'"><input id="Button1" type="button" value="关闭" runat="server" style="display:none"></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
<uc1:TableCtlNoNavi id="UC_ReportStateList" runat="server"></uc1:TableCtlNoNavi>
</form>
</body>
</html>

<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.Balance.BalanceSearch" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<%@ Register TagPrefix="uc1" TagName="PeriodCtrl" Src="../../modules/component/PeriodCtrl.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px} td{font-size:9pt}</style>
<script src="../../js/hbbb.js"></script>
<title>对账</title>
</head>
<body>
<form id="CreateSampleAssign" method="post" runat="server">
<h3><asp:Label id="Label9" runat="server">对账</asp:Label></h3>
<table cellpadding="3">
<tr><td align="right"><asp:Label id="lblSampleName" runat="server">样表：</asp:Label></td><td><asp:Label id="lblSampleValue" runat="server"></asp:Label></td>
<td align="right"><asp:Label id="lblSampleType" runat="server">类型：</asp:Label></td><td><asp:Label id="lblSampleClass" runat="server"></asp:Label></td></tr>
<tr><td align="right"><asp:Label id="lblPeriod" runat="server">期间：</asp:Label></td><td colspan="3"><uc1:PeriodCtrl id="periodCtrl" runat="server"></uc1:PeriodCtrl></td></tr>
<tr><td align="right"><asp:Label id="lblBalanceType" runat="server">方式：</asp:Label></td><td colspan="3"><asp:DropDownList id="drpBanlanceType" runat="server"></asp:DropDownList></td></tr>
</table>
<uc1:TableCtlNoNavi id="InstanceModule" runat="server"></uc1:TableCtlNoNavi>
<asp:TextBox id="txtSelectIndex" runat="server" style="display:none"></asp:TextBox>
<p><asp:Button id="Button1" runat="server" Text="对账"></asp:Button> <input id="Button2" type="button" value="返回" runat="server"></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

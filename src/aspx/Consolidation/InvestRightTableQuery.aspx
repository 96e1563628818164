<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Consolidation.InvestRightTableQuery" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>投资和权益</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblInvestRightTable" runat="server">投资和权益</asp:Label></h3>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
<p><asp:Label id="lblSampleName" runat="server">样表：</asp:Label><asp:TextBox id="txtSampleName" runat="server" ReadOnly="True"></asp:TextBox>
<asp:Label id="lblSampleType" runat="server">类型：</asp:Label><asp:TextBox id="txtSampleType" runat="server" ReadOnly="True"></asp:TextBox>
<asp:Label id="lblSortName" runat="server">合并分类：</asp:Label><asp:TextBox id="txtSortName" runat="server" ReadOnly="True"></asp:TextBox>
<asp:Label id="lblPeriod" runat="server">期间：</asp:Label><asp:TextBox id="txtPeriod" runat="server" ReadOnly="True"></asp:TextBox>
<asp:Label id="lblParentFirmName" runat="server">母公司：</asp:Label><asp:TextBox id="txtParentFirmName" runat="server" ReadOnly="True"></asp:TextBox><asp:Label id="Label1" runat="server"></asp:Label></p>
<input id="txtShowData" type="hidden" runat="server">
</form>
</body>
</html>

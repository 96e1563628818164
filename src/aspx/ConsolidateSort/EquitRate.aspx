<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.ConsolidateSort.EquitRate" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>等效持股比例</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} .ReadOnlyTxt{background:#eee}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblEquitRate" runat="server">等效持股比例</asp:Label></h3>
<p><asp:Label id="Label1" runat="server">样表：</asp:Label><asp:TextBox id="txtSampleName" runat="server" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox>
<asp:Label id="Label4" runat="server">合并分类：</asp:Label><asp:TextBox id="txtSortName" runat="server" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox>
<asp:Label id="lblPeriod" runat="server">期间：</asp:Label><asp:TextBox id="txtPeriod" runat="server" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox></p>
<p><asp:Label id="Label3" runat="server">合并母公司：</asp:Label><asp:Label id="labFatherFirm" runat="server"></asp:Label></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
<asp:Panel id="Panel1" runat="server"><uc1:TableCtlNoNavi id="EquitRateModule" runat="server"></uc1:TableCtlNoNavi></asp:Panel>
<p><input type="button" value="返回" onclick="location.href='ConSolidateInstanceList.aspx?SampleID=' + encodeURIComponent(GetAssistantData('EquitRate', 'SampleID')) + '&ID=' + encodeURIComponent(GetAssistantData('EquitRate', 'SortID'))"></p>
</form>
</body>
</html>

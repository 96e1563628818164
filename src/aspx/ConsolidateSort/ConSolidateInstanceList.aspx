<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.ConsolidateSort.ConSolidateInstanceList" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>合并实例</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} .ReadOnlyTxt{background:#eee}</style>
<script src="../../js/hbbb.js"></script>
<script>var DetailPage = 'ConsolidateInstanceDetail.aspx';</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblConsoInstanceList" runat="server">合并实例</asp:Label></h3>
<p><asp:Label id="Label1" runat="server">样表：</asp:Label><asp:TextBox id="txtSampleName" runat="server" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox>
<asp:Label id="Label3" runat="server">合并分类：</asp:Label><asp:TextBox id="txtSortName" runat="server" ReadOnly="True" CssClass="ReadOnlyTxt"></asp:TextBox></p>
<p><input id="btnAdd" type="button" value="新建合并实例" runat="server">
<input type="button" value="返回" onclick="location.href='ConsolidateSortList.aspx?SampleID=' + encodeURIComponent(GetAssistantData('ConsolidateInstanceList', 'SampleID'))">
<asp:Label id="Label2" runat="server">双击一行查看合并实例。</asp:Label></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
<uc1:TableCtlNoNavi id="InstanceListModule" runat="server"></uc1:TableCtlNoNavi>
</form>
</body>
</html>

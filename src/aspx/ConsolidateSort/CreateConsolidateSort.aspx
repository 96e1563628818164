<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.ConsolidateSort.CreateConsolidateSort" %>
<%@ Register TagPrefix="uc1" TagName="ConsolidateSortModule" Src="../../modules/control/ConsolidateSortModule.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>新建合并分类</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} .ReadOnlyTxt{background:#eee}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label2" runat="server">新建合并分类</asp:Label></h3>
<uc1:ConsolidateSortModule id="ConsolidateSortModule1" runat="server"></uc1:ConsolidateSortModule>
<%-- Mono writes a validating button's postback call with double quotes into its double-quoted onclick: this one validates in its own script and posts with __doPostBack. --%>
<p><input id="btnSave" type="button" value="保存" runat="server" CausesValidation="false" onclick="if (typeof(Page_ClientValidate) == 'function' && !Page_ClientValidate()) return"> <input type="button" value="返回" onclick="location.href='ConsolidateSortList.aspx?SampleID=' + encodeURIComponent(GetAssistantData('SortModule', 'SampleID'))"></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

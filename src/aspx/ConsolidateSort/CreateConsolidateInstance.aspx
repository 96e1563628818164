<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.ConsolidateSort.CreateConsolidateInstance" %>
<%@ Register TagPrefix="uc1" TagName="ConsolidateInstanceModule" Src="../../modules/control/ConsolidateInstanceModule.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>新建合并实例</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} .ReadOnlyTxt{background:#eee}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblCreateConsoInstance" runat="server">新建合并实例</asp:Label></h3>
<uc1:ConsolidateInstanceModule id="ConsolidateInstanceModule1" runat="server"></uc1:ConsolidateInstanceModule>
<p><asp:Button id="btnSave" runat="server" Text="保存"></asp:Button> <input type="button" value="返回" onclick="location.href='ConSolidateInstanceList.aspx?SampleID=' + encodeURIComponent(GetAssistantData('ConsolidateInstance', 'SampleID')) + '&ID=' + encodeURIComponent(GetAssistantData('ConslidateInstance', 'SortID'))"></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

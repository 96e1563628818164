<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Report.PeriodReportList" %>
<%@ Register TagPrefix="uc1" TagName="TableCtl" Src="../../modules/component/TableCtl.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>各期报表</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">各期报表</asp:Label></h3>
<p><asp:Label id="lblSampleN" runat="server">样表：</asp:Label><asp:Label id="lblSampleName" runat="server"></asp:Label>
<asp:Label id="lblAssignFirm" runat="server">下发单位：</asp:Label><asp:Label id="lblAssignFirmName" runat="server"></asp:Label>
<asp:Label id="lblSampleType" runat="server">类型：</asp:Label><asp:Label id="lblSType" runat="server"></asp:Label></p>
<p><input id="btnAdd" type="button" value="新建填报" runat="server" onclick="window.open('TempCell.htm?SampleID=' + encodeURIComponent(GetAssistantData('PeriodReportList','SampleID')) + '&SampleGUID=' + encodeURIComponent(GetAssistantData('PeriodReportList','SampleGUID')) + '&Type=A','_blank')">
<input id="btnBack" type="button" value="返回" runat="server" onclick="location='SampleReportList.aspx'"></p>
<uc1:TableCtl id="UC_PeriodReportList" runat="server"></uc1:TableCtl>
</form>
</body>
</html>

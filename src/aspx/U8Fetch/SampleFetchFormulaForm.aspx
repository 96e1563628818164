<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.U8Fetch.SampleFetchFormulaForm" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>取数公式</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Panel id="Panel1" runat="server">
<input id="btnGetTemplet" type="button" value="读取取数公式" runat="server">
<input id="btnSaveTemplet" type="button" value="保存取数公式" runat="server">
<div id="CellArea">取数公式由表格控件编辑，经 service/ReportService.asmx 的 GetTempleteData、SaveFetchTempleteData 读取和保存。</div>
</asp:Panel>
</form>
</body>
</html>

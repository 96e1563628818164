<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.EliminationRelate.EliminationRelateList" %>
<%@ Register TagPrefix="uc1" TagName="TableCtl" Src="../../modules/component/TableCtl.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>抵销关系</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblElimRelateList" runat="server">抵销关系</asp:Label></h3>
<p><a class="cmd" href="CreateEliminationRelate.aspx">新增抵销关系</a><input id="btnExportExcel" type="button" value="导出到 Excel" runat="server"></p>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
<uc1:TableCtl id="TableControl" runat="server"></uc1:TableCtl>
</form>
</body>
</html>

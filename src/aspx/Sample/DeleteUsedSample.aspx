<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Sample.DeleteUsedSample" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>删除已用样表</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label1" runat="server">删除已用样表</asp:Label></h3>
<p>删除已应用或停用的样表，同时删除它在所有年度中的数据，无法恢复。</p>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
<uc1:TableCtlNoNavi id="UsedSampleList" runat="server"></uc1:TableCtlNoNavi>
</form>
</body>
</html>

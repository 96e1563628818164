<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.SystemSetting.QueueAdd" %>
<%@ Register TagPrefix="uc1" TagName="QueueOperation" Src="QueueOperation.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>增加时间段</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<p><asp:Label id="lblMessage" runat="server"></asp:Label></p>
<uc1:QueueOperation id="operAdd" runat="server"></uc1:QueueOperation>
<p><asp:Button id="btnSave" runat="server" Text="保存"></asp:Button> <asp:Button id="btnReturn" runat="server" Text="返回"></asp:Button></p>
</form>
</body>
</html>

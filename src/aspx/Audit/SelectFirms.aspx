<%@ Page language="c#" AutoEventWireup="false" Inherits="U8HBBB_860.HBBB.aspx.Audit.SelectFirms" %>
<%@ Register TagPrefix="hbbb" Namespace="SELSARO.HBBB.WebControls" Assembly="HBBB" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>选择审核单位</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label2" runat="server">选择审核单位（已上报报表的单位）</asp:Label></h3>
<hbbb:TreeListSelect id="TreeListSelect1" runat="server"></hbbb:TreeListSelect>
<p><asp:Button id="Button1" runat="server" Text="上一步"></asp:Button> <asp:Button id="btnAudit" runat="server" Text="审核"></asp:Button></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

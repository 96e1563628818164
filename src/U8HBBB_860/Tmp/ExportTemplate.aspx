<%@ Page language="c#" AutoEventWireup="false" Inherits="U8HBBB_860.Tmp.ExportTemplate" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>导出模板</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../HBBB/js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3>导出模板数据文件</h3>
<p><asp:Label id="Label1" runat="server">样表：</asp:Label><asp:DropDownList id="drpSample" runat="server" AutoPostBack="True"></asp:DropDownList>
<asp:Label id="Label2" runat="server">类型：</asp:Label><asp:Label id="lblSampleType" runat="server"></asp:Label></p>
<p><asp:Button id="Btn_Export" runat="server" Text="导出"></asp:Button></p>
<p><asp:Label id="Label3" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

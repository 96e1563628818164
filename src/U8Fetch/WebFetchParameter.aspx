<%@ Page language="c#" AutoEventWireup="false" Inherits="U8Fetch.WebFetchParameter" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>取数参数</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<asp:Panel id="Panel1" runat="server"><h3><asp:Label id="Label2" runat="server">取数参数</asp:Label></h3>
<p>账务取数的参数由客户端的取数组件设置。</p></asp:Panel>
</form>
</body>
</html>

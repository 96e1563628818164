<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.Help" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>帮助</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8"></head>
<body style="font-size:12px">
<form id="Form1" method="post" runat="server">
帮助：先在“操作账套选择”中选定账套，再从左侧功能树进入各项功能。
</form>
</body>
</html>

<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.ClearSession" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>退出</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8"></head>
<body>
<p>您已退出合并报表。<a href="common/Login.aspx">重新登录</a></p>
</body>
</html>

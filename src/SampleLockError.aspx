<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.SampleLockError" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>样表已被锁定</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8"></head>
<body>
<form id="Form1" method="post" runat="server">
<h3>此样表正在被其他用户编辑</h3>
<asp:Label id="LabCause" runat="server"></asp:Label>
</form>
</body>
</html>

<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.banner" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>banner</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8"></head>
<body style="margin:4px 10px">
<form id="Form1" method="post" runat="server">
<table width="100%"><tr>
<td><asp:Label id="Label1" runat="server" Font-Size="18px" Font-Bold="True">合并报表</asp:Label></td>
<td align="right">
<asp:HyperLink id="lnkExport" runat="server" NavigateUrl="aspx/OffLineClient/ExportFile.aspx" Target="desktop">导出</asp:HyperLink>
&nbsp;
<asp:HyperLink id="lnkExit" runat="server" NavigateUrl="ClearSession.aspx" Target="_top">退出</asp:HyperLink>
</td></tr></table>
</form>
</body>
</html>

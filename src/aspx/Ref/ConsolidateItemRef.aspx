<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Ref.ConsolidateItemRef" %>
<%@ Register TagPrefix="uc1" TagName="WebTreeViewCtrl" Src="../../modules/component/WebTreeViewCtrl.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>选择合并科目</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3>选择合并科目</h3>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red" Visible="False"></asp:Label></p>
<uc1:WebTreeViewCtrl id="ConsolidateItemRefTree" runat="server"></uc1:WebTreeViewCtrl>
<p>双击科目选择。<input type="button" value="关闭" onclick="window.close()"></p>
</form>
</body>
</html>

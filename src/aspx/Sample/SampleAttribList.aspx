<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Sample.SampleAttribList" %>
<%@ Register TagPrefix="uc1" TagName="TableCtl" Src="../../modules/component/TableCtl.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>样表定义</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
<script>
var DetailPage = 'DetailSampleAttrib.aspx';
var DetailTarget = 'SampleDetail';
var DetailFeatures = 'width=560,height=380,resizable=yes,scrollbars=yes';
</script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label2" runat="server">样表定义</asp:Label></h3>
<p><a class="cmd" href="AddSampleAttrib.aspx">新增样表</a></p>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
<uc1:TableCtl id="SampleAttribTable" runat="server"></uc1:TableCtl>
</form>
</body>
</html>

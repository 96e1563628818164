<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Sample.ModifySampleAttrib" %>
<%@ Register TagPrefix="uc1" TagName="SampleAttribEditModule" Src="../../modules/control/SampleAttribEditModule.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>修改样表</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} .ReadOnlyTxt{background:#d5d5d5}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3>修改样表</h3>
<uc1:SampleAttribEditModule id="ModuleSampleAttrib" runat="server"></uc1:SampleAttribEditModule>
<p>
<asp:Button id="BtnSave" runat="server" Text="保存"></asp:Button>
<input type="button" value="返回" onclick="window.location.href='SampleAttribList.aspx';">
</p>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

<%@ Page language="c#" AutoEventWireup="false" Inherits="U8HBBB_860.HBBB.aspx.OffLineClient.Import" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>导入上传文件</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3>导入离线客户端上传文件</h3>
<%-- The browser component that read and compressed the local .hbs file into txtFileData was an ActiveX control: the field takes the file's compressed Base64 text. --%>
<p><asp:Label id="lblSelectUploadFile" runat="server">上传文件（hbs）内容</asp:Label>：<br>
<asp:TextBox id="txtFileData" runat="server" TextMode="MultiLine" Rows="6" Columns="80"></asp:TextBox></p>
<p><asp:Button id="btnTrans" runat="server" Text="导入"></asp:Button></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
<p><asp:TextBox id="TextBox1" runat="server" TextMode="MultiLine" Rows="8" Columns="80" ReadOnly="True" Visible="False"></asp:TextBox></p>
</form>
</body>
</html>

<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.TestFolder.WebForm1" %>
<%@ Register TagPrefix="hbwc" Namespace="SELSARO.HBBB.WebControls" Assembly="HBBB" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>选择控件测试</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<script src="../../js/hbbb.js"></script></head>
<body>
<form id="Form1" method="post" runat="server">
<hbwc:TreeListSelect id="TreeListSelect1" runat="server"></hbwc:TreeListSelect>
<p><asp:Button id="Button1" runat="server" Text="取选择"></asp:Button>
<asp:Label id="Label1" runat="server"></asp:Label> <asp:Label id="Label2" runat="server"></asp:Label></p>
<p>用户 <asp:TextBox id="TextBox2" runat="server"></asp:TextBox> 口令 <asp:TextBox id="TextBox3" runat="server"></asp:TextBox>
起止 <asp:TextBox id="TextBox4" runat="server"></asp:TextBox> <asp:TextBox id="TextBox5" runat="server"></asp:TextBox>
<asp:Button id="Button2" runat="server" Text="取格式"></asp:Button></p>
<asp:TextBox id="TextBox1" runat="server" TextMode="MultiLine" Rows="6" Columns="80"></asp:TextBox>
</form>
</body>
</html>

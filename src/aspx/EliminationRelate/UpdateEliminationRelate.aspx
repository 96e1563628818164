<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.EliminationRelate.UpdateEliminationRelate" %>
<%@ Register TagPrefix="uc1" TagName="EliminationRelateModule" Src="../../modules/control/EliminationRelateModule.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>修改抵销关系</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0} a.cmd{margin-right:12px}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="lblEditElimRelate" runat="server">修改抵销关系</asp:Label></h3>
<uc1:EliminationRelateModule id="EliminationRelateModule" runat="server"></uc1:EliminationRelateModule>
<input id="Hidden" type="hidden" runat="server">
<p><asp:Button id="BtnSave" runat="server" Text="保存"></asp:Button> <input id="Reset1" type="reset" value="重置" runat="server"> <a class="cmd" href="EliminationRelateList.aspx">返回</a></p>
<p><asp:Label id="lblMessage" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

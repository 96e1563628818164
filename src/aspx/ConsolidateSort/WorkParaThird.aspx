<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.ConsolidateSort.WorkParaThird" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>设置合并工作参数：选择合并实例</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3><asp:Label id="Label2" runat="server">设置合并工作参数 — 第三步：选择合并实例</asp:Label></h3>
<uc1:TableCtlNoNavi id="InstanceModule" runat="server"></uc1:TableCtlNoNavi>
<asp:TextBox id="txtSelectIndex" runat="server" style="display:none"></asp:TextBox>
<p><input type="button" value="上一步" onclick="location.href='WorkParaTwo.aspx?SampleID=' + encodeURIComponent(GetAssistantData('WorkParaThird', 'SampleID')) + '&SortID=' + encodeURIComponent(GetAssistantData('WorkParaThird', 'SortID'))">
<asp:Button id="Button1" runat="server" Text="保存工作参数"></asp:Button>
<input type="button" value="完成" onclick="location.href='WorkParaMain.aspx'"></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
</form>
</body>
</html>

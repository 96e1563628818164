<%@ Page language="c#" AutoEventWireup="false" Inherits="SELSARO.HBBB.Web.aspx.Audit.AuditFormulaList" %>
<%@ Register TagPrefix="uc1" TagName="TableCtlNoNavi" Src="../../modules/component/TableCtlNoNavi.ascx" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>审核公式定义</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3>审核公式定义</h3>
<p><asp:Label id="lblSampleName" runat="server">样表：</asp:Label><asp:DropDownList id="DDLSample" runat="server" AutoPostBack="True"></asp:DropDownList>
<asp:Label id="lblSampleType" runat="server">类型：</asp:Label><asp:Label id="txtSampleType" runat="server"></asp:Label>
<input id="btnAdd" type="button" value="新建公式" onclick="window.open('DefineAuditFormula.aspx?Type=C&SampleID=' + encodeURIComponent(GetAssistantData('AuditList','SampleID')),'_blank','location=no,menubar=no,toolbar=no,resizable=yes,width='+screen.width+',height='+screen.height+',top=0,left=0')"></p>
<p><asp:Label id="MessageLabel" runat="server" ForeColor="Red"></asp:Label></p>
<uc1:TableCtlNoNavi id="UC_AuditFormulaList" runat="server"></uc1:TableCtlNoNavi>
</form>
</body>
</html>

<%@ Page language="c#" AutoEventWireup="false" Inherits="U8HBBB_860.HBBB.aspx.Template.TemplateIntro" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN">
<html>
<head><title>建表向导</title><meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<style>body{font-size:9pt} h3{margin:4px 0 8px 0}</style>
<script src="../../js/hbbb.js"></script>
</head>
<body>
<form id="Form1" method="post" runat="server">
<h3>建表向导</h3>
<p>本向导用系统内置的模板为当前单位建立第一张样表：样表格式、表页、单元别名、公式和工作底稿定义，建好后样表即已应用。</p>
<p>每个单位只能用本向导建立一次；单位已有样表时不能使用。</p>
<p><a href="GuideChoice.aspx">下一步</a></p>
</form>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebMail.PDA.pdawebmail" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <meta name="viewport" content="width=device-width" />
    <title><%= title %></title>
    <link rel="stylesheet" href="../skins/<%= defaultSkin %>/pda-styles.css" type="text/css" />
</head>
<body>
<div class="wm_content">
    <form id="form1" runat="server">
        <asp:PlaceHolder id="screenContainer" runat="server" />
    </form>
    <a href="webmail.aspx?screen=calendar">Calendar</a> | <a href="default.aspx?mode=logout">Log out</a>
</div>
</body>
</html>

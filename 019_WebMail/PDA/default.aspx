<%@ Page Language="C#" AutoEventWireup="true" Inherits="__default" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <meta name="viewport" content="width=device-width" />
    <title><%= defaultTitle %></title>
    <link rel="stylesheet" href="../skins/<%= defaultSkin %>/pda-styles.css" type="text/css" />
</head>
<body>
<div id="content" class="wm_content">
    <div id="login_error" class="<%= errorClass %>"><%= Server.HtmlEncode(errorDesc) %></div>
    <form action="default.aspx" method="post" id="login_form">
        <input type="hidden" name="mode" value="submit" />
        <label for="email"><%= _resMan.GetString("LoginEmail") %></label>
        <input type="text" id="email" name="email" class="wm_login_field <%= emailClass %>" tabindex="<%= emailTabIndex %>" value="<%= Server.HtmlEncode(defaultEmail) %>" />
        <label for="password"><%= _resMan.GetString("LoginPassword") %></label>
        <input type="password" id="password" name="password" class="wm_login_field" value="<%= Server.HtmlEncode(defaultPass) %>" />
        <label><input type="checkbox" name="sign_me" value="1"<%= signMeChecked %> /> <%= _resMan.GetString("LoginSignMe") %></label>
        <input type="submit" class="wm_login_field" value="<%= _resMan.GetString("LoginEnter") %>" />
    </form>
</div>
</body>
</html>

<%@ Page Language="C#" AutoEventWireup="true" Inherits="Calendar_NET.published_calendar" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title><%= defaultTitle %></title>
    <link rel="stylesheet" href="../skins/<%= defaultSkin %>/pda-styles.css" type="text/css" />
    <%= js %>
    <script type="text/javascript">
        // Asks published_processing.aspx for this month of the calendar and lists its events.
        function ShowPublishedCalendar() {
            var request = new XMLHttpRequest();
            request.open("GET", "published_processing.aspx?action=get_data", true);
            request.onload = function () {
                var data = JSON.parse(request.responseText), list = document.getElementById("events");
                if (data.error !== undefined) { list.textContent = data.description; return; }
                document.getElementById("calendar_name").textContent = data.calendar.name;
                for (var key in data.events) {
                    var item = document.createElement("div"), evt = data.events[key];
                    item.className = "wm_calendar_event";
                    item.textContent = evt.from + " - " + evt.till + "  " + evt.name;
                    list.appendChild(item);
                }
            };
            request.send();
            ResizeElements("all");
        }
    </script>
</head>
<body onload="ShowPublishedCalendar()" onclick="<%= strBodyOnClick %>">
<form id="form" runat="server">
    <div class="wm_calendar_nav" id="calendar_name"></div>
    <div id="events"></div>
</form>
</body>
</html>

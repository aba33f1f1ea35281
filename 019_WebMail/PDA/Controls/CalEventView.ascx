<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebMail.PDA.CalEventView" %>
<div class="wm_calendar_nav">
    <asp:HyperLink id="hlkPrevEvent" runat="server" />
    <asp:HyperLink id="hlkBack" runat="server" />
    <asp:HyperLink id="hlkNextEvent" runat="server" />
</div>
<div><asp:Label id="lblCalendarName" runat="server" /></div>
<div><asp:Label id="lblEventTime" runat="server" /></div>
<div><b><asp:Label id="lblEventSubject" runat="server" /></b></div>
<div id="divMessage" runat="server"></div>

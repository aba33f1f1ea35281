<%@ Control Language="C#" AutoEventWireup="true" Inherits="WebMail.PDA.CalEventList" %>
<div class="wm_calendar_nav">
    <asp:HyperLink id="lnkPrevDay" runat="server" />
    <asp:Label id="lblCalendarDate" runat="server" />
    <asp:HyperLink id="lnkNextDay" runat="server" />
</div>
<asp:Repeater id="rptCalEvenList" runat="server">
    <ItemTemplate>
        <div class="wm_calendar_event"><asp:Label id="lblEventTime" runat="server" /> <asp:HyperLink id="hlkEvent" runat="server" /></div>
    </ItemTemplate>
</asp:Repeater>
<div id="divNoItem" runat="server"><asp:Label id="lblNoItem" runat="server" /></div>
<div class="wm_calendar_nav">
    <asp:HyperLink id="lnkPrevDay_bottom" runat="server" />
    <asp:HyperLink id="lnkToday" runat="server" />
    <asp:HyperLink id="lnkNextDay_bottom" runat="server" />
</div>

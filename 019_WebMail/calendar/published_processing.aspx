<%@ Page Language="C#" AutoEventWireup="true" Inherits="Calendar_NET.published_processing" %>

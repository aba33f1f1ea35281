<%@ Page Language="C#" AutoEventWireup="true" Inherits="WebMail.PDA.pda_check_mail" %>

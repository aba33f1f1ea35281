/*
 * Supplies what a client needs to re-brand itself: product and support text, colours, a border
 * size, a font, icons, and bitmaps in 32 and 64 variants, plus the names of several products.
 * Every member except PerformCustomSetupActions is a read-only property. The colour properties are
 * nullable, so null is a valid answer that callers must handle.
 */
using EncoreClientLibrary.DAO;
using System;
using System.Drawing;

namespace EncoreClientLibrary.Interfaces
{
    public interface ICustomBranding
    {
        string ClientType { get; }
        string ClientProductName { get; }
        string SupportEmail { get; }
        string SupportTelephone { get; }
        string SupportFax { get; }
        string PoweredBy { get; }
        Font PoweredByFont { get; }
        /// <summary>
        /// Colours are Color?, so an implementation can return null for any of them; BorderSize is
        /// a plain int and has no such unset value.
        /// </summary>
        Color? BackgroundColour { get; }
        Color? ForegroundColour { get; }
        Color? BorderColour { get; }
        Color? HoverColour { get; }
        Color? ButtonBackgroundColour { get; }
        int BorderSize { get; }
        Color? MainGradientTop { get; }
        Color? MainGradientBottom { get; }
        Color? FooterGradientTop { get; }
        Color? FooterGradientBottom { get; }
        Bitmap FooterLogo { get; }
        /// <summary>
        /// Nullable&lt;Color&gt; is the same type as the Color? used by the other colour
        /// properties.
        /// </summary>
        Nullable<Color> FooterTextColour { get; }
        Bitmap LogonLogo { get; }
        Bitmap ProductLogo { get; }
        Bitmap CompanyLogo { get; }
        Icon ConfigurationIcon { get; }
        Icon DashboardIcon { get; }
        Bitmap LaunchWebmail64 { get; }
        Bitmap OutboundMessages64 { get; }
        Bitmap DataTransfer64 { get; }
        Bitmap Settings64 { get; }
        Bitmap Help64 { get; }
        Bitmap Home32 { get; }
        Bitmap LaunchWebmail32 { get; }
        Bitmap OutboundMessages32 { get; }
        Bitmap DataTransfer32 { get; }
        Bitmap Settings32 { get; }
        Bitmap Help32 { get; }
        Bitmap Start32 { get; }
        Bitmap Stop32 { get; }
        Bitmap Back32 { get; }
        Bitmap MessagePreview64 { get; }
        Bitmap CollectAll64 { get; }
        Bitmap OverrideCoolDown64 { get; }
        string OutboundMessages { get; }
        string LaunchWebmail { get; }
        string DataTransfer { get; }

        string GTRAFTProductName { get; }
        string GTSentinelProductName { get; }
        string GTIxmerenProductName { get; }
        string GTMail4CrewProductName { get; }
        string GTeNOADPlusProductName { get; }
        string WebMailProductName { get; }
        Bitmap WebmailLogo { get; }

        /// <summary>
        /// This is the only method and the only member that acts, not just reads; it is given the
        /// user data and mail settings DAOs and returns a bool.
        /// </summary>
        bool PerformCustomSetupActions(ClientUserDataDAO clientUserDataDAO, MailSettingsDAO mailSettingsDAO);
    }
}

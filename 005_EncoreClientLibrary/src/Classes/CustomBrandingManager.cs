/*
 * Wraps an optional branding plug-in found at run time and exposes its values through the same
 * ICustomBranding contract. GetInstance scans the host directory for a matching DLL, creates its
 * CustomBranding type by reflection and wraps it. It returns null when no plug-in is found or any
 * step fails, so every caller must check the result before use. Once wrapped, every property and
 * PerformCustomSetupActions forward straight to the plug-in with no caching or fallback. The
 * helpers on top rewrite fixed product tokens in UI text to the plug-in's branded names and build
 * one-pixel-wide vertical gradient bitmaps.
 */
namespace EncoreClientLibrary.Classes
{
    using EncoreClientLibrary.DAO;
    using EncoreClientLibrary.Interfaces;
    using EncoreUtils;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Reflection;

    public class CustomBrandingManager : ICustomBranding
    {
        /// <summary>
        /// The loaded plug-in. Only the private constructor sets it, and GetInstance calls that
        /// constructor only with a non-null object, so this is never null on a created instance.
        /// </summary>
        private ICustomBranding m_ifCustomBranding;

        /// <summary>
        /// Returns a new wrapper on each call and rescans the directory every time, because nothing
        /// is cached. Any exception, including a type that does not implement ICustomBranding, is
        /// swallowed and yields null.
        /// </summary>
        public static CustomBrandingManager GetInstance()
        {
            CustomBrandingManager customBrandingManager = null;
            try
            {
                // Only the first match is used. If several DLLs match, which one comes first
                // depends on the order Directory.GetFiles returns, and that order is not
                // guaranteed.
                string[] files = Directory.GetFiles(HelperUtils.HostPath, "EncoreCustom_*.dll");
                if (files.Length > 0)
                {
                    string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(files[0]);
                    // The file name without its extension serves as the assembly name, so a file
                    // EncoreCustom_X.dll gives 'EncoreCustom.CustomBranding,EncoreCustom_X'. A
                    // failed lookup either returns null here or throws into the catch, and in both
                    // cases the method returns null.
                    Type type = Type.GetType($"EncoreCustom.CustomBranding,{fileNameWithoutExtension}");
                    if (type != null)
                    {
                        // CreateInstance runs the type's parameterless constructor. The cast below
                        // throws if the object is not an ICustomBranding, and the catch turns that
                        // into a null result.
                        object brandingObject = type.InvokeMember(
                            "CustomBranding",
                            BindingFlags.CreateInstance,
                            null,
                            null,
                            null
                        );
                        if (brandingObject is not null)
                        {
                            customBrandingManager = new CustomBrandingManager((ICustomBranding)brandingObject);
                        }
                    }
                }
            }
            catch
            {
            }

            return customBrandingManager;
        }

        private CustomBrandingManager(ICustomBranding ifCustomBranding)
        {
            m_ifCustomBranding = ifCustomBranding;
        }

        /// <summary>
        /// Like every property below, this reads the plug-in's value on each access. An exception
        /// thrown by the plug-in reaches the caller, and the support-contact getters in
        /// EncoreClientSettings catch such exceptions.
        /// </summary>
        public string ClientType
        {
            get
            {
                return m_ifCustomBranding.ClientType;
            }
        }

        public string ClientProductName
        {
            get
            {
                return m_ifCustomBranding.ClientProductName;
            }
        }

        public string SupportEmail
        {
            get
            {
                return m_ifCustomBranding.SupportEmail;
            }
        }

        public string SupportTelephone
        {
            get
            {
                return m_ifCustomBranding.SupportTelephone;
            }
        }

        public string SupportFax
        {
            get
            {
                return m_ifCustomBranding.SupportFax;
            }
        }

        /// <summary>
        /// Colour values are nullable, so the plug-in may return null, and this wrapper passes that
        /// null through unchanged.
        /// </summary>
        public Color? BackgroundColour
        {
            get
            {
                return m_ifCustomBranding.BackgroundColour;
            }
        }

        public Color? ForegroundColour
        {
            get
            {
                return m_ifCustomBranding.ForegroundColour;
            }
        }

        public Color? ButtonBackgroundColour
        {
            get
            {
                return m_ifCustomBranding.ButtonBackgroundColour;
            }
        }

        public int BorderSize
        {
            get
            {
                return m_ifCustomBranding.BorderSize;
            }
        }

        public Color? MainGradientTop
        {
            get
            {
                return m_ifCustomBranding.MainGradientTop;
            }
        }

        public Color? MainGradientBottom
        {
            get
            {
                return m_ifCustomBranding.MainGradientBottom;
            }
        }

        public Bitmap FooterLogo
        {
            get
            {
                return m_ifCustomBranding.FooterLogo;
            }
        }

        public Color? FooterTextColour
        {
            get { return m_ifCustomBranding.FooterTextColour; }
        }

        public Color? FooterGradientTop
        {
            get { return m_ifCustomBranding.FooterGradientTop; }
        }

        public Color? FooterGradientBottom
        {
            get { return m_ifCustomBranding.FooterGradientBottom; }
        }

        public string PoweredBy
        {
            get
            {
                return m_ifCustomBranding.PoweredBy;
            }
        }

        public Font PoweredByFont
        {
            get
            {
                return m_ifCustomBranding.PoweredByFont;
            }
        }

        public Color? BorderColour
        {
            get
            {
                return m_ifCustomBranding.BorderColour;
            }
        }

        public Color? HoverColour
        {
            get
            {
                return m_ifCustomBranding.HoverColour;
            }
        }

        public Bitmap LogonLogo
        {
            get
            {
                return m_ifCustomBranding.LogonLogo;
            }
        }

        public Bitmap ProductLogo
        {
            get
            {
                return m_ifCustomBranding.ProductLogo;
            }
        }

        public Bitmap CompanyLogo
        {
            get
            {
                return m_ifCustomBranding.CompanyLogo;
            }
        }

        public Icon ConfigurationIcon
        {
            get
            {
                return m_ifCustomBranding.ConfigurationIcon;
            }
        }

        public Icon DashboardIcon
        {
            get
            {
                return m_ifCustomBranding.DashboardIcon;
            }
        }

        public Bitmap LaunchWebmail64
        {
            get
            {
                return m_ifCustomBranding.LaunchWebmail64;
            }
        }

        public Bitmap OutboundMessages64
        {
            get
            {
                return m_ifCustomBranding.OutboundMessages64;
            }
        }

        public Bitmap DataTransfer64
        {
            get
            {
                return m_ifCustomBranding.DataTransfer64;
            }
        }

        public Bitmap Settings64
        {
            get
            {
                return m_ifCustomBranding.Settings64;
            }
        }

        public Bitmap Help64
        {
            get
            {
                return m_ifCustomBranding.Help64;
            }
        }

        public Bitmap Home32
        {
            get
            {
                return m_ifCustomBranding.Home32;
            }
        }

        public Bitmap LaunchWebmail32
        {
            get
            {
                return m_ifCustomBranding.LaunchWebmail32;
            }
        }

        public Bitmap OutboundMessages32
        {
            get
            {
                return m_ifCustomBranding.OutboundMessages32;
            }
        }

        public Bitmap DataTransfer32
        {
            get
            {
                return m_ifCustomBranding.DataTransfer32;
            }
        }

        public Bitmap Settings32
        {
            get
            {
                return m_ifCustomBranding.Settings32;
            }
        }

        public Bitmap Help32
        {
            get
            {
                return m_ifCustomBranding.Help32;
            }
        }

        public Bitmap Start32
        {
            get
            {
                return m_ifCustomBranding.Start32;
            }
        }

        public Bitmap Stop32
        {
            get
            {
                return m_ifCustomBranding.Stop32;
            }
        }

        public Bitmap Back32
        {
            get
            {
                return m_ifCustomBranding.Back32;
            }
        }

        public Bitmap MessagePreview64
        {
            get
            {
                return m_ifCustomBranding.MessagePreview64;
            }
        }

        public Bitmap CollectAll64
        {
            get
            {
                return m_ifCustomBranding.CollectAll64;
            }
        }

        public Bitmap OverrideCoolDown64
        {
            get
            {
                return m_ifCustomBranding.OverrideCoolDown64;
            }
        }

        public string OutboundMessages
        {
            get
            {
                return m_ifCustomBranding.OutboundMessages;
            }
        }

        public string LaunchWebmail
        {
            get
            {
                return m_ifCustomBranding.LaunchWebmail;
            }
        }

        public string DataTransfer
        {
            get
            {
                return m_ifCustomBranding.DataTransfer;
            }
        }

        public string GTRAFTProductName
        {
            get { return m_ifCustomBranding.GTRAFTProductName; }
        }

        public string GTSentinelProductName
        {
            get { return m_ifCustomBranding.GTSentinelProductName; }
        }

        public string GTIxmerenProductName
        {
            get { return m_ifCustomBranding.GTIxmerenProductName; }
        }

        public string GTMail4CrewProductName
        {
            get { return m_ifCustomBranding.GTMail4CrewProductName; }
        }

        public string GTeNOADPlusProductName
        {
            get { return m_ifCustomBranding.GTeNOADPlusProductName; }
        }

        public string WebMailProductName
        {
            get { return m_ifCustomBranding.WebMailProductName; }
        }

        public Bitmap WebmailLogo
        {
            get
            {
                return m_ifCustomBranding.WebmailLogo;
            }
        }

        /// <summary>
        /// Perform any custom setup actions
        /// </summary>
        /// <returns>TRUE if success, FALSE if failure</returns>
        public bool PerformCustomSetupActions(ClientUserDataDAO clientUserDataDAO, MailSettingsDAO mailSettingsDAO)
        {
            // Forwards both DAOs unchanged, and the boolean result comes entirely from the
            // plug-in.
            return m_ifCustomBranding.PerformCustomSetupActions(clientUserDataDAO, mailSettingsDAO);
        }

        /// <summary>
        /// When asked, removes every '&amp;' first, then replaces every occurrence of product with
        /// brandedProductName, using case-sensitive ordinal matching. Example: text '&amp;Open X'
        /// with product 'X', branded name 'Y' and stripping on becomes 'Open X' and then 'Open Y'.
        /// </summary>
        private string UpdateProductName(string text, string product, string brandedProductName, bool stripAmpasand)
        {
            string revisedText = text;
            try
            {
                if (stripAmpasand)
                {
                    revisedText = revisedText.Replace("&", string.Empty);
                }
                // A null branded name removes each occurrence of product, since String.Replace
                // treats a null replacement as empty.
                revisedText = revisedText.Replace(product, brandedProductName);
            }
            catch
            {
                // A null text throws inside the try and ends here, so null is returned. On any
                // failure the original text comes back with its ampersands kept, not the stripped
                // version.
                revisedText = text;
            }
            return revisedText;
        }

        /// <summary>
        /// Each Change method pairs a fixed token with the matching branded-name property, which is
        /// read from the plug-in on every call. Stripping is off unless the caller requests it.
        /// </summary>
        public string ChangeGTRAFTProductName(string text, bool stripAmpasand = false)
        {
            return UpdateProductName(text, "GTRAFT", GTRAFTProductName, stripAmpasand);
        }

        public string ChangeGTSentinelProductName(string text, bool stripAmpasand = false)
        {
            return UpdateProductName(text, "GTSentinel", GTSentinelProductName, stripAmpasand);
        }

        public string ChangeGTMail4CrewProductName(string text, bool stripAmpasand = false)
        {
            return UpdateProductName(text, "GTMail4Crew", GTMail4CrewProductName, stripAmpasand);
        }

        public string ChangeGTeNOADPlusProductName(string text, bool stripAmpasand = false)
        {
            return UpdateProductName(text, "GTeNOADPlus", GTeNOADPlusProductName, stripAmpasand);
        }

        /// <summary>
        /// Builds a bitmap one pixel wide and height pixels tall, shading from topColour at the top
        /// to bottomColour at the bottom, and uses no plug-in state. The Graphics and brush are
        /// disposed here, but the returned Bitmap belongs to the caller, who must dispose it. A
        /// height of zero or less makes the Bitmap constructor throw, and nothing here catches
        /// that.
        /// </summary>
        public Bitmap CreateGradientBitmap(Color topColour, Color bottomColour, int height)
        {
            Bitmap bitmap = new Bitmap(1, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                using (LinearGradientBrush linearGradientBrush = new LinearGradientBrush(new Rectangle(0, 0, 1, height), topColour, bottomColour, LinearGradientMode.Vertical))
                {
                    graphics.FillRectangle(linearGradientBrush, new Rectangle(0, 0, 1, height));
                }
            }

            return bitmap;
        }
    } // CustomBrandingManager
} // namespace EncoreClientLibrary.Classes

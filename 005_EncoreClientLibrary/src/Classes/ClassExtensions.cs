/*
 * Extension helpers used by the client. They write MIME entities with CRLF line endings, build the
 * binding for a listening port, and add or remove gateway routes for a list of addresses. They
 * also turn a backup status into display text, read the named-user tag from an IMAP session, and
 * resolve named-user mailbox assignments to user records. The helpers stand alone, except that
 * GetNamedUserUniqueID relies on IsNamedUser.
 */
using EncoreClientLibrary;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Properties;
using EncoreClientLibrary.Settings;
using EncoreClientLibrary.Types;
using Ixmeren.TraceLib;
using LumiSoft.Net;
using LumiSoft.Net.IMAP.Server;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;

// ======================================================================================== //
//      Class Extensions
// ======================================================================================== //
namespace EncoreClientLibrary.Classes
{
    public static class ClassExtensions
    {
        /// <summary>
        /// A new FormatOptions is built on every access, so no caller can change the options
        /// another caller uses.
        /// </summary>
        private static FormatOptions DosOptions => new FormatOptions { NewLineFormat = NewLineFormat.Dos };
        public static void DosWriteTo(this MimeEntity that, string filename) => that.WriteTo(DosOptions, filename);
        public static void DosWriteTo(this MimeEntity that, System.IO.Stream stream) => that.WriteTo(DosOptions, stream);
        public static void DosWriteTo(this MimeMessage that, string filename) => that.WriteTo(DosOptions, filename);
        public static void DosWriteTo(this MimeMessage that, System.IO.Stream stream) => that.WriteTo(DosOptions, stream);

        /// <summary>
        /// With TLS enabled, the binding covers every local interface and uses the embedded
        /// certificate and domain. With TLS disabled, isSSL is ignored and a plain binding with an
        /// empty host name is returned.
        /// </summary>
        public static IPBindInfo GenerateIPBindInfo(this IMailSettingsDAO that, int port, bool isSSL)
        {
            IPBindInfo ipBindInfo = null;

            if (that.GetEnableTLS())
            {
                SslMode sslMode = SslMode.TLS;

                if (isSSL)
                    sslMode = SslMode.SSL;

                // The certificate is loaded from the embedded resource on every call.
                X509Certificate2 cert = new X509Certificate2(EncoreClientLibrary.Properties.Resources.certificate, EncoreClientLibrary.Properties.Resources.CertificatePassword);

                Logger.LogEssential($"Binding TLS to port {port} SSLMode {sslMode}");

                ipBindInfo = new IPBindInfo(Resources.CertificateDomain,
                                    BindInfoProtocol.TCP,
                                    IPAddress.Any,
                                    port,
                                    sslMode,
                                    cert);
            }
            else
            {
                Logger.LogEssential($"Binding to port {port}");

                ipBindInfo = new IPBindInfo(string.Empty,
                        BindInfoProtocol.TCP,
                        IPAddress.Any,
                        port);
            }
            return ipBindInfo;
        }

        /// <summary>
        /// Does nothing when UseGateway is off. A null settings object is only reported through the
        /// session log.
        /// </summary>
        public static void AddGatewayRoute(this BaseIPSettings that, ISessionLogging sessionLogging, string ipAddresses)
        {
            if (that == null)
            {
                sessionLogging?.FireOnSessionLogging($"Unable to get settings to add gateway route(s) for {ipAddresses}");
            }
            else if (that.UseGateway)
            {
                // Commas separate the addresses and empty entries are dropped, so "a,,b" adds two
                // routes.
                var adds = ipAddresses.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var add in adds)
                {
                    sessionLogging?.FireOnSessionLogging($"Adding gateway route {that.GatewayAddress} for access to {add}");

                    IPRouting.AddRoute(add, that.GatewayAddress);

                    // Success is judged by looking for the route in the routing table afterwards,
                    // not by any result from AddRoute.
                    if (IPRouting.RoutePresent(add, that.GatewayAddress))
                    {
                        sessionLogging?.FireOnSessionLogging("Gateway route added successfully.");
                    }
                    else
                    {
                        sessionLogging?.FireOnSessionLogging("Failed to add gateway route.");
                    }
                }
            }
        }

        public static void RemoveGatewayRoute(this BaseIPSettings that, ISessionLogging sessionLogging, string ipAddresses)
        {
            if (that == null)
            {
                sessionLogging?.FireOnSessionLogging($"Unable to get settings to remove gateway route(s) for {ipAddresses}");
            }
            else if (that.UseGateway)
            {
                var removes = ipAddresses.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var remove in removes)
                {
                    sessionLogging?.FireOnSessionLogging($"Removing gateway route to {remove}");

                    // Routes are removed by destination alone; the gateway address is not
                    // consulted.
                    if (IPRouting.DeleteRoute(remove))
                    {
                        sessionLogging?.FireOnSessionLogging("Gateway route removed successfully.");
                    }
                    else
                    {
                        sessionLogging?.FireOnSessionLogging("Failed to remove gateway route.");
                    }


                }
            }
        }

        /// <summary>
        /// A status with no case falls back to "Unknown". Only BackupEmails appends progress:
        /// BackupProgress 40 gives the BackupEmails text followed by " (40%)".
        /// </summary>
        public static string GetBackupStatus(this BackupInfo that)
        {
            string sResult = "Unknown";
            switch (that.BackupStatus)
            {
                case BackupStatus.Pending:
                    sResult = Resources.BackupPending;
                    break;
                case BackupStatus.Started:
                    sResult = Resources.BackupStarted;
                    break;
                case BackupStatus.Failed:
                    sResult = Resources.BackupFailed;
                    break;
                case BackupStatus.Complete:
                    sResult = Resources.BackupComplete;
                    break;
                case BackupStatus.BackupData:
                    sResult = Resources.BackupData;
                    break;
                case BackupStatus.BackupDataComplete:
                    sResult = Resources.BackupDataComplete;
                    break;
                case BackupStatus.BackupDataError:
                    sResult = Resources.BackupDataError;
                    break;
                case BackupStatus.BackupEmails:
                    sResult = $"{Resources.BackupEmails} ({that.BackupProgress}%)";
                    break;
                case BackupStatus.BackupEmailsComplete:
                    sResult = Resources.BackupEmailsComplete;
                    break;
                case BackupStatus.BackupEmailsError:
                    sResult = Resources.BackupEmailsError;
                    break;
                case BackupStatus.BackupWebmail:
                    sResult = Resources.BackupWebmail;
                    break;
                case BackupStatus.BackupWebmailComplete:
                    sResult = Resources.BackupWebmailComplete;
                    break;
                case BackupStatus.BackupWebmailError:
                    sResult = Resources.BackupWebmailError;
                    break;
            }

            return sResult;
        }

        public static bool IsNamedUser(this IMAP_Session that)
        {
            // A session counts as a named user purely because it has a "NamedUserUniqueID" tag,
            // whatever the tag's value.
            return that.Tags.ContainsKey("NamedUserUniqueID");
        }

        public static string GetNamedUserUniqueID(this IMAP_Session that)
        {
            // A session that is not a named user gets an empty string rather than null.
            var namedUserUniqueID = string.Empty;

            if (that.IsNamedUser())
            {
                namedUserUniqueID = that.Tags["NamedUserUniqueID"].ToString();
            }

            return namedUserUniqueID;
        }

        /// <summary>
        /// The onboard users behind a named user's mailbox assignments; a mailbox with no user is
        /// skipped.
        /// </summary>
        public static List<UserData> GetNamedUserAssignedUserData(this IUserDataDAO that, List<ClientNamedUserAssignment> assignments)
        {
            List<UserData> users = new List<UserData>();
            foreach (ClientNamedUserAssignment assignment in assignments)
            {
                // There is one lookup per assignment, in list order, so a mailbox that appears
                // twice yields the same user twice.
                UserData user = that.GetUser(assignment.MailboxUsername);
                if (user != null)
                {
                    users.Add(user);
                }
            }
            return users;
        }
    }
}

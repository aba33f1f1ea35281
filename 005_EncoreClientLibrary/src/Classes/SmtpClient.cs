/*
 * Delivers queued mail files through an SMTP gateway and records each outcome by renaming files on
 * disk. ProcessPickUpDir can first return ".ret" files to the queue, then hands every ".EML" file
 * to ProcessEmailMsg. That method takes the envelope sender and recipients from
 * GetSendAndRecpientDetails, connects and authenticates with the gateway settings, and streams the
 * file as the message. A sent message has both of its files deleted, a socket failure renames it
 * to ".ret" for a later retry, and any other failure renames it to ".bad". A message whose header
 * can't be used is left as it is.
 */
using System;
using System.Net.Mail;
using System.Net.Sockets;

using LumiSoft.Net.SMTP.Client;

using System.Collections.Generic;
using System.Linq;

using EncoreUtils;

namespace EncoreClientLibrary.Classes
{
    /// <summary>
    /// Sends the mail files found in a pickup folder through an SMTP server. Each message has a
    /// matching ".HDR" file that gives its sender and recipients.
    /// </summary>
    public class SmtpClient
    {
        /// <summary>
        /// These prefixes are matched against each header line without regard to case; the value is
        /// whatever follows the prefix.
        /// </summary>
        const string SenderID = "x-sender: ";
        const string ReceiverID = "x-receiver: ";

        /// <summary>
        /// Reads the ".HDR" file line by line: an "x-sender: " line sets mailFrom, with a later one
        /// replacing an earlier one, and each "x-receiver: " line adds one recipient. The prefix
        /// length is cut from the start of the line. Returns false when the file can't be read or
        /// when no sender or no recipient was found; values read before a failure stay in the out
        /// parameters.
        /// </summary>
        Boolean GetSendAndRecpientDetails(string emailFileName, out string mailFrom, out List<string> recipientList)
        {
            mailFrom = string.Empty;
            recipientList = new List<string>();

            // read the headers to identify the sender and the recipient(s)            
            string gatewayFile = emailFileName + ".HDR";
            Boolean bGatewayFileSafe = true;
            try
            {
                using (System.IO.FileStream fsGatwFile = new System.IO.FileStream(gatewayFile, System.IO.FileMode.Open))
                {
                    using (System.IO.StreamReader streamReader = new System.IO.StreamReader(fsGatwFile))
                    {
                        string fileContents;
                        while ((fileContents = streamReader.ReadLine()) != null)
                        {
                            if (fileContents.ToLower().Contains(SenderID.ToLower()))
                            {
                                mailFrom = fileContents.Remove(0, SenderID.Length);
                            }
                            else if (fileContents.ToLower().Contains(ReceiverID.ToLower()))
                            {
                                string to = fileContents.Remove(0, ReceiverID.Length);
                                recipientList.Add(to);
                            }
                        }
                        streamReader.Close();
                        streamReader.Dispose();
                    }
                    fsGatwFile.Close();
                    fsGatwFile.Dispose();
                }
            }
            catch (Exception e)
            {
                TraceLogger.WriteException("SmtpClient::GetSendAndRecpientDetails", e);
                bGatewayFileSafe = false;
            }

            if (mailFrom == string.Empty || recipientList.Count == 0)
            {
                TraceLogger.WriteLine(3, "Sender is Empty, or No Recipients. Email File=" + gatewayFile);
                bGatewayFileSafe = false;
            }

            return bGatewayFileSafe;
        }

        private void ProcessEmailMsg(string emailFileName, EncoreClientLibrary.Types.EncoreClientGateway encoreClientGateway)
        {
            string mailFrom;
            List<string> recipientList;

            // When the header is unusable, nothing is renamed or deleted, so the message is tried
            // again on the next pass.
            if (GetSendAndRecpientDetails(emailFileName, out mailFrom, out recipientList))
            {
                try
                {
                    using (LumiSoft.Net.SMTP.Client.SMTP_Client smtpc = new LumiSoft.Net.SMTP.Client.SMTP_Client())
                    {
                        smtpc.Connect(encoreClientGateway.SMTPHost, encoreClientGateway.SMTPPort, encoreClientGateway.TLSOnly);
                        smtpc.EhloHelo("Encore");
                        if (encoreClientGateway.Authenticate)
                        {
                            smtpc.Auth(smtpc.AuthGetStrongestMethod(encoreClientGateway.Username, encoreClientGateway.Password));
                        }
                        // "<>" is the null sender and is sent as an empty reverse-path.
                        if (mailFrom == "<>")
                        {
                            smtpc.MailFrom("", -1);
                        }
                        else
                        {
                            smtpc.MailFrom(mailFrom, -1);
                        }
                        foreach (string rcptTo in recipientList)
                        {
                            smtpc.RcptTo(rcptTo);
                        }
                        // Both files are deleted only after SendMessage returns, so a failure
                        // during sending leaves the message for one of the catches below to
                        // rename.
                        using (System.IO.FileStream readStream = new System.IO.FileStream(emailFileName, System.IO.FileMode.Open))
                        {
                            smtpc.SendMessage(readStream);
                            readStream.Close();
                        }
                        System.IO.File.Delete(emailFileName);
                        System.IO.File.Delete(emailFileName + ".HDR");
                    }
                }
                catch (SocketException se)
                {
                    // Renaming to "x.EML.ret" keeps the file out of the "*.EML" scan until
                    // ProcessPickUpDir runs with bAttemptRetries. The ".HDR" file keeps its name,
                    // so it matches again once the ".ret" suffix is removed.
                    string retryFileName = string.Format("{0}.ret", emailFileName);
                    System.IO.File.Move(emailFileName, retryFileName);
                    TraceLogger.WriteException("SmtpClient::ProcessEmailMsg0", se);
                    TraceLogger.WriteLine(1, "ERROR: Failed to connect to specified Gateway. Message will be retried at a later point.");
                }
                catch (Exception e)
                {
                    TraceLogger.WriteException("SmtpClient::ProcessEmailMsg1", e);
                    try
                    {
                        // Other failures mark the message ".bad" so it is not picked up again; its
                        // ".HDR" file is left in place.
                        string failFileName = emailFileName + ".bad";
                        System.IO.File.Move(emailFileName, failFileName);
                    }
                    catch (Exception exMove)
                    {
                        TraceLogger.WriteException("SmtpClient::ProcessEmailMsg2", exMove);
                    }
                }
            }
        }

        /// <summary>
        /// When bAttemptRetries is set, ".ret" files are first renamed back to their original name.
        /// That puts them into this same pass over the ".EML" files.
        /// </summary>
        public void ProcessPickUpDir(string gatewayPickUpDir, EncoreClientLibrary.Types.EncoreClientGateway encoreClientGateway, Boolean bAttemptRetries)
        {
            if (bAttemptRetries)
            {
                string[] reTryFiles = System.IO.Directory.GetFiles(gatewayPickUpDir, "*.ret");
                foreach (string emlRetryFile in reTryFiles)
                {
                    try
                    {
                        // Removing the extension turns "x.EML.ret" back into "x.EML".
                        string originalEmlFile = System.IO.Path.ChangeExtension(emlRetryFile, null);
                        System.IO.File.Move(emlRetryFile, originalEmlFile);
                    }
                    catch (Exception e)
                    {
                        TraceLogger.WriteException("SmtpClient::ProcessPickUpDir", e);
                    }
                }
            }

            // Windows matches a three-letter extension pattern against longer extensions too, so
            // "*.EML" can also return ".emlx" files; the EndsWith test below keeps only ".eml", in
            // any letter case.
            string[] files = System.IO.Directory.GetFiles(gatewayPickUpDir, "*.EML");
            foreach (string emailFile in files)
            {
                if (emailFile.ToLower().EndsWith(".eml"))
                {
                    ProcessEmailMsg(emailFile, encoreClientGateway);
                }
            }
        }
    }
}

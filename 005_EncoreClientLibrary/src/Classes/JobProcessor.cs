using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using EncoreClientLibrary.Types;
using Ixmeren.TraceLib;

namespace EncoreClientLibrary.Classes
{
    /// <summary>
    /// Base of the job processors. Once started, a worker thread makes a pass every few seconds:
    /// CreatePendingJobs, PerformTasks, then Process for each finished header file in the
    /// processing directory.
    /// <para>
    /// A job is one or more files named by a header file beside them. The header is XML:
    /// &lt;Header subject="..."&gt;&lt;File sequence="0" filename="job.xml"/&gt;&lt;/Header&gt;. It
    /// is written as "&lt;first file&gt;.HDR.$$$" and renamed to "&lt;first file&gt;.HDR" once
    /// complete; only ".HDR" files are picked up (here and by the MTA that sends them on).
    /// </para>
    /// </summary>
    public abstract class JobProcessor
    {
        private const string HeaderExtension = ".HDR";
        private const string BuildExtension = ".$$$";
        private const string NodeHeader = "Header";
        private const string NodeFile = "File";
        private static readonly TimeSpan PassInterval = TimeSpan.FromSeconds(5);

        private Thread m_WorkerThread;
        private readonly ManualResetEvent m_StopEvent = new ManualResetEvent(false);

        protected abstract void CreatePendingJobs();
        protected abstract void PerformTasks();

        /// <summary>
        /// Handles one finished header file; the header is moved or renamed by the processor.
        /// </summary>
        protected abstract bool Process(string strHeaderFile);
        protected abstract string GetArchiveDirectory(string strHeaderFile);
        protected abstract string GetProcessingDirectory();
        protected abstract Policy GetPolicyByName(string strAccountID, string strPolicyName);
        protected abstract EncoreClientGateway GetGateway(string strAccountID, string strGateway);

        /// <summary>
        /// Starts the worker thread; the first pass runs at once. A second Start does nothing.
        /// </summary>
        public void Start()
        {
            if (m_WorkerThread == null)
            {
                m_StopEvent.Reset();
                m_WorkerThread = new Thread(Run) { IsBackground = true, Name = GetType().Name };
                m_WorkerThread.Start();
            }
        }

        /// <summary>
        /// Waits for the pass under way to finish.
        /// </summary>
        public void Stop()
        {
            if (m_WorkerThread != null)
            {
                m_StopEvent.Set();
                m_WorkerThread.Join();
                m_WorkerThread = null;
            }
        }

        private void Run()
        {
            do
            {
                // A task that fails is logged and does not hold up the jobs.
                try
                {
                    CreatePendingJobs();
                    PerformTasks();
                }
                catch (Exception e)
                {
                    Logger.LogException("JobProcessor::Run", e);
                }

                try
                {
                    foreach (string strHeaderFile in Directory.GetFiles(GetProcessingDirectory())
                                 .Where(f => Path.GetExtension(f).Equals(HeaderExtension, StringComparison.OrdinalIgnoreCase))
                                 .OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                    {
                        if (m_StopEvent.WaitOne(0))
                            break;
                        Process(strHeaderFile);
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException("JobProcessor::Run", e);
                }
            }
            while (!m_StopEvent.WaitOne(PassInterval));
        }

        /// <summary>
        /// The file names the header lists, in their sequence order.
        /// </summary>
        protected FileList GetFileListFromHeaderFile(string strHeaderFile)
        {
            XmlDocument xdHeader = new XmlDocument();
            xdHeader.XmlResolver = null;
            xdHeader.Load(strHeaderFile);

            FileList flFiles = new FileList();
            flFiles.AddRange(xdHeader.DocumentElement.ChildNodes.OfType<XmlElement>()
                .Where(xe => xe.Name == NodeFile)
                .OrderBy(xe => Convert.ToInt32(xe.GetAttribute(JobHelpers.ATTR_SEQUENCE)))
                .Select(xe => xe.GetAttribute(JobHelpers.ATTR_FILENAME)));
            return flFiles;
        }

        protected XmlElement AddRootNode(XmlDocument xdDocument, string strName)
        {
            return AddRootNode(xdDocument, strName, null);
        }

        /// <summary>
        /// Makes the document element, with copies of the given attributes.
        /// </summary>
        protected XmlElement AddRootNode(XmlDocument xdDocument, string strName, XmlAttributeCollection xacAttributes)
        {
            XmlElement xeRoot = xdDocument.CreateElement(strName);
            if (xacAttributes != null)
            {
                foreach (XmlAttribute xaAttribute in xacAttributes)
                {
                    xeRoot.SetAttribute(xaAttribute.Name, xaAttribute.Value);
                }
            }
            xdDocument.AppendChild(xeRoot);
            return xeRoot;
        }

        protected string CreateHeaderFile(FileList flFiles)
        {
            return CreateHeaderFile(flFiles, string.Empty);
        }

        /// <summary>
        /// Writes the header beside the first file and returns its path, still carrying the build
        /// extension: the caller renames it when the job is complete.
        /// </summary>
        protected string CreateHeaderFile(FileList flFiles, string strSubject)
        {
            XmlDocument xdHeader = new XmlDocument();
            XmlElement xeHeader = AddRootNode(xdHeader, NodeHeader);
            xeHeader.SetAttribute(JobHelpers.ATTR_SUBJECT, strSubject ?? string.Empty);
            for (int i = 0; i < flFiles.Count; i++)
            {
                XmlElement xeFile = xdHeader.CreateElement(NodeFile);
                xeFile.SetAttribute(JobHelpers.ATTR_SEQUENCE, i.ToString());
                xeFile.SetAttribute(JobHelpers.ATTR_FILENAME, Path.GetFileName(flFiles[i]));
                xeHeader.AppendChild(xeFile);
            }

            string strHeaderFile = Path.Combine(Path.GetDirectoryName(flFiles[0]),
                Path.GetFileNameWithoutExtension(flFiles[0]) + HeaderExtension + BuildExtension);
            xdHeader.Save(strHeaderFile);
            return strHeaderFile;
        }

        protected void ArchiveFiles(string strHeaderFile, bool bMove)
        {
            ArchiveFiles(strHeaderFile, GetArchiveDirectory(strHeaderFile), bMove);
        }

        /// <summary>
        /// Copies the header and the files it lists (found beside it) into the archive folder; with
        /// bMove the originals are removed. A listed file that is missing is skipped.
        /// </summary>
        protected void ArchiveFiles(string strHeaderFile, string strArchiveDir, bool bMove)
        {
            Directory.CreateDirectory(strArchiveDir);
            string strSourceDir = Path.GetDirectoryName(strHeaderFile);

            foreach (string strFile in GetFileListFromHeaderFile(strHeaderFile)
                         .Select(f => Path.Combine(strSourceDir, f))
                         .Concat(new[] { strHeaderFile }))
            {
                if (File.Exists(strFile))
                {
                    File.Copy(strFile, Path.Combine(strArchiveDir, Path.GetFileName(strFile)), true);
                    if (bMove)
                    {
                        File.Delete(strFile);
                    }
                }
            }
        }

        /// <summary>
        /// Moves a file, replacing the target. As on Windows, a trailing dot on the target name is
        /// dropped (Path.ChangeExtension(file, "") leaves one). Failures are logged.
        /// </summary>
        protected bool TryMoveFile(string strSource, string strTarget)
        {
            bool bMoved = false;
            try
            {
                strTarget = strTarget.TrimEnd('.');
                if (File.Exists(strTarget))
                {
                    File.Delete(strTarget);
                }
                File.Move(strSource, strTarget);
                bMoved = true;
            }
            catch (Exception e)
            {
                Logger.LogException("JobProcessor::TryMoveFile", e);
            }
            return bMoved;
        }

        /// <summary>
        /// The tasktype attribute; Unknown when it is missing or not a TaskType name.
        /// </summary>
        protected TaskType GetTaskType(XmlAttributeCollection xacAttributes)
        {
            TaskType ttTaskType = TaskType.Unknown;
            XmlAttribute xaTaskType = xacAttributes?[JobHelpers.ATTR_TASKTYPE];
            if (xaTaskType != null && Enum.TryParse(xaTaskType.Value, true, out TaskType ttParsed))
            {
                ttTaskType = ttParsed;
            }
            return ttTaskType;
        }

        /// <summary>
        /// Reads a UserData element into the user, then resolves the policy and gateway it names:
        /// the gateway "default" (or one that is not known) means no gateway, and a policy that is not
        /// known leaves the user's policy as it was.
        /// </summary>
        protected void ProcessXMLNodeToUserData(string strAccountID, XmlNode xnUser, ref UserData udUser)
        {
            JobHelpers.XMLNodeToUserData(xnUser, ref udUser);

            foreach (XmlNode xnInner in xnUser.ChildNodes)
            {
                switch (xnInner.Name)
                {
                    case JobHelpers.NODE_POLICY:
                        Policy pPolicy = GetPolicyByName(strAccountID, xnInner.InnerText);
                        if (pPolicy != null)
                        {
                            udUser.IDPolicy = pPolicy.IDPolicy;
                        }
                        break;
                    case JobHelpers.NODE_GATEWAY:
                        EncoreClientGateway ecgGateway = xnInner.InnerText == "default" ? null : GetGateway(strAccountID, xnInner.InnerText);
                        udUser.IDGateway = ecgGateway != null ? ecgGateway.IDEncoreClientGateway : 0;
                        break;
                }
            }
        }
    }
}

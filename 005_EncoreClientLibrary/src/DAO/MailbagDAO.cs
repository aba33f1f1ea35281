/*
 * Provides one shared object that forwards mailbox calls to an IMailbag and mailbag storage calls
 * to an IMailbagStorageDAO, and raises mailbag-related events to subscribers. FireOnMessageHeaders
 * and FireOnMailboxState only queue their notifications; a background thread started by Start
 * delivers them later. FireOnMailbag delivers at once. Storage calls do nothing, or return empty
 * results, when no storage object was given. The IConnection members throw NotSupportedException,
 * except that unsubscribing from OnConnectedEvent does nothing.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Classes;
using EncoreClientLibrary.Types;
using System.Threading;
using EncoreUtils;

namespace EncoreClientLibrary.DAO
{
	/// <summary>
	/// Class implements the IMailbag and IMailbagStorageDAO interfaces.
	/// This class implements some different interfaces, depending on which side of the client or server you are sitting. 
	/// 
	/// It is implemented as a singleton.
	/// 
	/// </summary>
	public class MailbagDAO : IMailbagDAO, IMailbag, IConnection, IMailbagStorageDAO
	{
		private static MailbagDAO cMailbagDAO;

		private IMailbag m_ifMailbag;
		private IMailbagStorageDAO m_ifMailbagStorageDAO;


		/// <summary>
		/// Only the first call uses its arguments; later calls return the existing object
		/// unchanged.
		/// </summary>
		public static MailbagDAO GetInstance(IMailbag ifMailbag, IMailbagStorageDAO ifMailbagStorageDAO)
		{
			using (TraceLogger.LogEntryExit(5, "MailbagDAO::GetInstance"))
			{
				try
				{
					if (cMailbagDAO == null)
					{
						cMailbagDAO = new MailbagDAO(ifMailbag, ifMailbagStorageDAO);
					}
				}
				catch (Exception ex)
				{
					TraceLogger.WriteException("MailbagDAO::GetInstance", ex);
					throw ex;
				}
				return cMailbagDAO;
			}
		}


		/// <summary>
		/// Returns null, after only logging, when the overload with arguments has not run yet.
		/// </summary>
		public static MailbagDAO GetInstance()
		{
			using (TraceLogger.LogEntryExit(5, "MailbagDAO::GetInstance"))
			{
				if (cMailbagDAO == null)
				{
					TraceLogger.WriteLine(5, "MailbagDAO not initialised");
				}

				return cMailbagDAO;
			}
		}


		public event MessageHeadersEventHandler OnMessageHeadersEvent;
		public event MailboxStateEventHandler OnMailboxStateEvent;
		public event MailbagEventHandler OnMailbagEvent;

		#region private variables
		private Thread m_tMailbagDAOThread;
		/// <summary>
		/// Set by Stop; the worker loop checks it on each pass.
		/// </summary>
		private bool m_bMailbagDAOThreadExit;
		/// <summary>
		/// Make all code that accesses database or firing events single entry or lock it
		/// </summary>
		private object m_oMailbagDAOLock = new Object();

		/// <summary>
		/// Mailbox IDs and states waiting for the worker thread. Concurrent queues let any thread
		/// enqueue while the worker dequeues.
		/// </summary>
		private ConcurrentQueue<int> m_qiMessageHeaders = new ConcurrentQueue<int>();
		private ConcurrentQueue<MailboxState> m_qmsMailboxState = new ConcurrentQueue<MailboxState>();
		#endregion


		private MailbagDAO(IMailbag ifMailbag, IMailbagStorageDAO ifMailbagStorageDAO)
		{
			m_ifMailbag = ifMailbag;
			m_ifMailbagStorageDAO = ifMailbagStorageDAO;
		}

		#region public methods

		public void Start()
		{
			// A second Start while the thread exists does nothing.
			if (m_tMailbagDAOThread == null)
			{
				// A thread made with new Thread is a foreground thread, so it keeps the process
				// running until its loop ends.
				m_tMailbagDAOThread = new Thread(MailbagDAOProcess);
				m_tMailbagDAOThread.Priority = ThreadPriority.BelowNormal;
				m_tMailbagDAOThread.Start();
			}
		}


		public void Stop()
		{
			if (m_tMailbagDAOThread != null)
			{
				m_bMailbagDAOThreadExit = true;

				// The worker holds this lock for its whole loop, so Stop waits here until the loop
				// sees the exit flag and returns, which takes at most about one pass.
				lock (m_oMailbagDAOLock)
				{
					m_tMailbagDAOThread = null;
				}
			}
		}
		#endregion


		#region private methods


		private void MailbagDAOProcess()
		{
			// Because the lock is held for the whole loop, no other lock on this object can be
			// taken while the worker runs.
			lock (m_oMailbagDAOLock)
			{
				while (m_bMailbagDAOThreadExit == false)
				{
					int result;
					// At most one header ID and one state are sent per pass, so a backlog of 50
					// header IDs takes at least 50 passes, about half a second with the 10 ms
					// sleep. The Count check only skips the dequeue call when the queue is empty.
					if ((m_qiMessageHeaders.Count > 0) && m_qiMessageHeaders.TryDequeue(out result))
					{
						SendMessageHeaders(result);
					}

					MailboxState ms;
					if ((m_qmsMailboxState.Count > 0) && m_qmsMailboxState.TryDequeue(out ms))
					{
						SendMailboxState(ms);
					}

					Thread.Sleep(10);

				}
			}
		}


		/// <summary>
		/// Private SendMessageHeaders
		/// </summary>
		/// <param name="iIDMailbox"></param>
		private void SendMessageHeaders(int iIDMailbox)
		{
			if (OnMessageHeadersEvent != null)
			{
				foreach (MessageHeadersEventHandler simEvent in OnMessageHeadersEvent.GetInvocationList())
				{
					// Each subscriber gets its own args object and its own asynchronous
					// pool-thread call, so notifications may reach handlers in a different order
					// than they were queued.
					simEvent.BeginInvoke(this, new MessageHeadersEventArgs(iIDMailbox), null, null);
				}
			}
		}


		public void FireOnMessageHeaders(int iIDMailbox)
		{
			// Only queues the ID; subscribers receive it once the worker thread runs, so nothing
			// is delivered before Start or after Stop.
			m_qiMessageHeaders.Enqueue(iIDMailbox);
		}


		/// <summary>
		/// Private SendMailboxState
		/// </summary>
		/// <param name="mailboxState"></param>
		private void SendMailboxState(MailboxState mailboxState)
		{
			if (OnMailboxStateEvent != null)
			{
				foreach (MailboxStateEventHandler msEvent in OnMailboxStateEvent.GetInvocationList())
				{
					msEvent.BeginInvoke(this, new MailboxStateEventArgs(mailboxState), null, null);
				}
			}
		}


		public void FireOnMailboxState(MailboxState mailboxState)
		{
			m_qmsMailboxState.Enqueue(mailboxState);
		}


		public void FireOnMailbag(EventTypeEnum eventType, Mailbag mMailbag)
		{
			using (TraceLogger.LogEntryExit(5, "MailbagDAO::FireOnMailbag"))
			{
				if (OnMailbagEvent != null)
				{
					// Unlike the queued events, this is raised at once, each subscriber on its own
					// pool thread call.
					foreach (MailbagEventHandler mbEvent in OnMailbagEvent.GetInvocationList())
					{
						mbEvent.BeginInvoke(this, new MailbagEventArgs(eventType, mMailbag), null, null);
					}
				}
			}
		}

		#endregion


		#region IMailbag interface


		public void UpdateMessageHeaders(MessageUpdateList messages)
		{
			// These IMailbag calls have no null check, so the object must be built with a non-null
			// IMailbag for them to work.
			using (TraceLogger.LogEntryExit(5, "MailbagDAO::UpdateMessageHeaders()", "{0}", messages.Count))
			{
				m_ifMailbag.UpdateMessageHeaders(messages);
			}
		}

		/// <summary>
		/// GetMessageHeaders
		/// </summary>
		/// <returns></returns>
		public MessageHeadersList GetMessageHeaders(int iMailboxID)
		{
			using (TraceLogger.LogEntryExit(5, "MailbagDAO::GetMessageHeaders()", "{0}", iMailboxID))
			{
				return m_ifMailbag.GetMessageHeaders(iMailboxID);
			}
		}


		/// <summary>
		/// GetMessagePreview
		/// </summary>
		/// <param name="strIDMessageHeader"></param>
		/// <returns></returns>
		public MessagePreview GetMessagePreview(int iMailboxID, string strIDMessageHeader)
		{
			using (TraceLogger.LogEntryExit(5, "MailbagDAO::GetMessagePreview()", "{0}, {1}", iMailboxID, strIDMessageHeader))
			{
				return m_ifMailbag.GetMessagePreview(iMailboxID, strIDMessageHeader);
			}
		}


		/// <summary>
		/// GetMailboxState
		/// </summary>
		/// <returns></returns>
		public MailboxState GetMailboxState(int iMailboxID)
		{
			using (TraceLogger.LogEntryExit(5, "MailbagDAO::GetMailboxState()", "{0}", iMailboxID))
			{
				return m_ifMailbag.GetMailboxState(iMailboxID);
			}
		}


		/// <summary>
		/// UpdateMailboxState
		/// </summary>
		public void UpdateMailboxState(int iMailboxID, MailboxStateUpdateEnum eMailboxUpdate, int iMinutes)
		{
			using (TraceLogger.LogEntryExit(5, "MailbagDAO::UpdateMailboxState", "{0}", iMailboxID))
			{
				m_ifMailbag.UpdateMailboxState(iMailboxID, eMailboxUpdate, iMinutes);
			}
		}
		#endregion


		#region IConnection members

		/// <summary>
		/// OnConnectedEvent::this is just to satisfy interface IConnection
		/// </summary>
		/// <exception cref="NotSupportedException"></exception>
		public event Classes.ConnectedEventHandler OnConnectedEvent
		{
			// Subscribing throws NotSupportedException, while unsubscribing is accepted and does
			// nothing.
			add => throw new NotSupportedException();
			remove { }
		}

		public bool Connected => throw new NotSupportedException();

		public string ClientEndPoint => throw new NotSupportedException();

		public string ClientAddress => throw new NotSupportedException();
		#endregion

		#region IDAO interface

		/// <summary>
		/// SaveMailbag
		/// </summary>
		/// <param name="mMailbag"></param>
		public void SaveMailbag(Mailbag mMailbag)
		{
			// Each storage call is skipped when no storage object was given.
			if (m_ifMailbagStorageDAO != null)
			{
				m_ifMailbagStorageDAO.SaveMailbag(mMailbag);
			}
		}


		/// <summary>
		/// Save mailbag but don't generate export job
		/// </summary>
		/// <param name="mMailbag"></param>
		public void SaveMailbagOnly(Mailbag mMailbag)
		{
			if (m_ifMailbagStorageDAO != null)
			{
				m_ifMailbagStorageDAO.SaveMailbagOnly(mMailbag);
			}
		}


		/// <summary>
		/// DeleteMailbag
		/// </summary>
		/// <param name="mMailbag"></param>
		public void DeleteMailbag(Mailbag mMailbag)
		{
			if (m_ifMailbagStorageDAO != null)
			{
				m_ifMailbagStorageDAO.DeleteMailbag(mMailbag);
			}
		}


		/// <summary>
		/// DeleteMailbagOnly
		/// </summary>
		/// <param name="mMailbag"></param>
		public void DeleteMailbagOnly(Mailbag mMailbag)
		{
			if (m_ifMailbagStorageDAO != null)
			{
				m_ifMailbagStorageDAO.DeleteMailbagOnly(mMailbag);
			}
		}


		/// <summary>
		/// GetMailbagByUniqueID
		/// </summary>
		/// <param name="iIDMailbox"></param>
		/// <param name="gUniqueID"></param>
		/// <returns></returns>
		public Mailbag GetMailbagByUniqueID(int iIDMailbox, Guid gUniqueID)
		{
			// Without a storage object the caller gets a new empty Mailbag rather than null; with
			// one, the storage result is returned as it is.
			Mailbag mMailbag = new Mailbag();

			if (m_ifMailbagStorageDAO != null)
			{
				mMailbag = m_ifMailbagStorageDAO.GetMailbagByUniqueID(iIDMailbox, gUniqueID);
			}

			return mMailbag;
		}


		public MailbagList GetMailbagList(int iIDMailbox)
		{
			// Same fallback as above: an empty list when no storage object is set; MatchMailbags
			// below works the same way.
			MailbagList mailbagList = new MailbagList();

			if (m_ifMailbagStorageDAO != null)
			{
				mailbagList = m_ifMailbagStorageDAO.GetMailbagList(iIDMailbox);
			}

			return mailbagList;
		}


		public MailbagList MatchMailbags(int iIDMailbox, MessageParameters mpMessage)
		{
			MailbagList mailbagList = new MailbagList();

			if (m_ifMailbagStorageDAO != null)
			{
				mailbagList = m_ifMailbagStorageDAO.MatchMailbags(iIDMailbox, mpMessage);
			}

			return mailbagList;
		}

		#endregion
	}
}

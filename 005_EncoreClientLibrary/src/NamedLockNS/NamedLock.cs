/*
 * Hands out one shared lock object per name, creating it on first request, and discards a name's
 * object only if no other thread currently holds that object's monitor.
 */
using System;
using System.Collections.Concurrent;

namespace EncoreClientLibrary.NamedLockNS
{
	public class NamedLock
	{
		private readonly ConcurrentDictionary<string, Object> _dictionary = new ConcurrentDictionary<string, Object>();
		private readonly Object _lock = new Object();

		public Object this[String name]
		{
			get
			{
				Object obj = null; ;
				lock (_lock)
				{
					obj = _dictionary.GetOrAdd(name, _ =>
					{
						return new Object();
					});
				}
				return obj;
			}
		}

		public void Remove(String name)
		{
			lock (_lock)
			{
				// The name must already be present, because the dictionary indexer throws
				// KeyNotFoundException for an unknown key.
				var obj = _dictionary[name];
				if (obj != null)
				{
					// TryEnter does not wait, so if another thread holds the monitor the entry is
					// kept and Remove returns.
					if (System.Threading.Monitor.TryEnter(obj))
					{
						try
						{
							Object removed;
							_dictionary.TryRemove(name, out removed);
						}
						finally
						{
							System.Threading.Monitor.Exit(obj);
						}
					}
				}
			}
		}
	}
}

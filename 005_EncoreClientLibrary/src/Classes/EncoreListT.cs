/*
 * Keeps a List<T> in step with insert, update and delete events, and derived classes supply
 * FindByID to locate the stored element matching an incoming object.
 */
using System.Collections.Generic;
using EncoreClientLibrary.Types;

using Ixmeren.TraceLib;

namespace EncoreClientLibrary.Classes
{
    public abstract class EncoreListT<T> : List<T>
    {
        public EncoreListT(T[] dataArr)
            : base(dataArr)
        {
        }

		public EncoreListT()
        {
        }

        protected abstract T FindByID(T findObject);

        public void UpdateCollection(EventTypeEnum eventType, T eventObject)
        {
            switch (eventType)
            {
                case EventTypeEnum.Insert: Insert(eventObject); break;
                case EventTypeEnum.Update: Update(eventObject); break;
                case EventTypeEnum.Delete: Delete(eventObject); break;
            }
        }

        private void Insert(T eventObject)
        {
            Add(eventObject);
        }

        private void Update(T eventObject)
        {
            // An update for an object not in the list is ignored rather than added; a found one is
            // replaced at the same index.
            T FindObject = FindByID(eventObject);
            int iIndex = IndexOf(FindObject);
            if (iIndex < 0)
            {
                return;
            }
            Delete(FindObject);
            Insert(iIndex, eventObject);
        }

        private void Delete(T eventObject)
        {
            // Nothing happens when FindByID returns null.
            T FindObject = FindByID(eventObject);
            if (FindObject != null)
            {
                Remove(FindObject);
            }
        }
    }
}

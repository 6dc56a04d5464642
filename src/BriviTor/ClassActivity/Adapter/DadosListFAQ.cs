/*
 * Keeps a list of items and, when an adapter is attached, tells it about each insert or removal so
 * the bound RecyclerView can update just that row.
 */
using System.Collections.Generic;
using Android.Support.V7.Widget;

namespace BriviTor.ClassActivity.Adapter
{
    public class DadosListFAQ<T>
    {
        readonly List<T> mItems;
        RecyclerView.Adapter mAdapter;

        public DadosListFAQ()
        {
            mItems = new List<T>();
        }
        public RecyclerView.Adapter Adapter
        {
            get { return mAdapter; }
            set { mAdapter = value; }
        }
        public void Add(T item)
        {
            mItems.Add(item);
            // Without an adapter the item is still stored and only the notice is skipped, so an
            // adapter attached later needs a full refresh.
            if (Adapter != null)
            Adapter.NotifyItemInserted(mItems.Count - 1);
        }
        public void Remove(int position)
        {
            // The removal happens before the notice, so an index outside 0..Count-1 throws and no
            // notice is sent.
            mItems.RemoveAt(position);
            if(Adapter != null)
            Adapter.NotifyItemRemoved(position);
        }

        public T this[int index]
        {
            get { return mItems[index]; }
            // The setter replaces an item without notifying the adapter, so that row shows its old
            // text until it is bound again.
            set { mItems[index] = value; }
        }

        public int Count
        {
            get { return mItems.Count; }
        }
    }
}

/*
 * Feeds ModelFAQ entries from a shared DadosListFAQ to a RecyclerView. OnCreateViewHolder inflates
 * design_item and keeps its two TextViews in a MyView holder. OnBindViewHolder then copies Texto
 * and Descricao of the item at the bound position into them. The list is referenced, not copied,
 * so ItemCount follows its current size.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using BriviTor.ClassActivity.Model;

namespace BriviTor.ClassActivity.Adapter
{
    public class RecyclerAdapter : RecyclerView.Adapter
    {
        DadosListFAQ<ModelFAQ> mItems;

        public RecyclerAdapter(DadosListFAQ<ModelFAQ> mItems)
        {
            this.mItems = mItems;
            // Forces a full rebind, which covers items added to the list before this adapter
            // existed.
            this.NotifyDataSetChanged();
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Passing parent with attachToRoot false gives the row the parent's layout params
            // without adding it to the parent; the RecyclerView attaches it itself.
            View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.design_item, parent, false);
            TextView tvTexto = itemView.FindViewById<TextView>(Resource.Id.tvTexto);
            TextView tvDescricao = itemView.FindViewById<TextView>(Resource.Id.tvDescricao);
            MyView view = new MyView(itemView) { TvTexto = tvTexto, TvDescricao = tvDescricao };
            return view;
        }
       
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // This adapter only creates MyView holders, so the cast returns the holder with its
            // cached TextViews.
            MyView myList = holder as MyView;
            myList.TvTexto.Text = mItems[position].Texto;
            myList.TvDescricao.Text = mItems[position].Descricao;
        }

        public class MyView : RecyclerView.ViewHolder
        {
            public View Mainview { get; set; }
            public TextView TvTexto { get; set; }
            public TextView TvDescricao { get; set; }

            public MyView(View view) : base(view)
            {
                Mainview = view;
            }
        }

        public override int ItemCount
        {
            get { return mItems.Count; }
        }
    }


}

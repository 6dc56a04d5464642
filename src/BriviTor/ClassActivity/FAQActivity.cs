/*
 * Lists FAQ entries in a vertical RecyclerView under a toolbar that serves as the action bar.
 * OnCreate builds a DadosListFAQ from hard-coded ModelFAQ items, wraps it in RecyclerAdapter and
 * attaches it to the view. Up and Back both just finish the activity.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using BriviTor.ClassActivity.Adapter;
using BriviTor.ClassActivity.Model;
using System.Collections.Generic;

namespace BriviTor.ClassActivity
{
    /// <summary>
    /// NoHistory drops the screen from the back stack when the user leaves it.
    /// </summary>
    [Activity(Theme = "@style/Theme.NoTitle", NoHistory = true)]
    public class FAQActivity : AppCompatActivity
    {
        private Android.Support.V7.Widget.Toolbar mToolbar;
        private ProgressBar mProgressBar;
        private RecyclerView mRecyclerView;
        private RecyclerView.LayoutManager mLayoutManager;
        private RecyclerView.Adapter mAdapter;
        private DadosListFAQ<ModelFAQ> mListItems;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.FAQ);

            mToolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbarFAQ);
            mProgressBar = FindViewById<ProgressBar>(Resource.Id.progressBarFAQ);
            mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerViewFAQ);
            mLayoutManager = new LinearLayoutManager(this);

            mRecyclerView.SetLayoutManager(mLayoutManager);


            // Two fixed entries, copied one by one into the list the adapter reads.
            List<ModelFAQ> lptemp = new List<ModelFAQ>();
            lptemp.Add(new ModelFAQ { Texto = "Maria", Descricao = "5550100100" });
            lptemp.Add(new ModelFAQ { Texto = "Joao", Descricao = "5550100200" });

            mListItems = new DadosListFAQ<ModelFAQ>();
            foreach (ModelFAQ item in lptemp)
            {
                mListItems.Add(item);
            }

            // Vertical and not reversed; this replaces the layout manager set above.
            mLayoutManager = new LinearLayoutManager(this, LinearLayoutManager.Vertical, false);
            mRecyclerView.SetLayoutManager(mLayoutManager);

            mAdapter = new RecyclerAdapter(mListItems);
            mRecyclerView.SetAdapter(mAdapter);

            // The toolbar becomes the action bar, with an Up arrow and no title.
            SetSupportActionBar(mToolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetDefaultDisplayHomeAsUpEnabled(false);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Up finishes the activity, and the item is still passed on to the base handler.
                Finish();
            }
            return base.OnOptionsItemSelected(item);
        }

        public override bool OnKeyDown([Android.Runtime.GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                // Back finishes the activity and consumes the key.
                Finish();
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }
    }
}

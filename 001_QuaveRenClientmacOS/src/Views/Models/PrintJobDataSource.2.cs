using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using QuaveRen.Client.Core.Data.Models;

namespace QuaveRen.Client.macOS.Views.Models
{
    public class PrintJobDataSource : NSCollectionViewDataSource
    {
        public List<PrintJobViewModel> Data { get; set; } = new List<PrintJobViewModel>();

        public NSCollectionView ParentCollectionView { get; set; }

        private readonly List<PrintJobItemController> _controllers = new List<PrintJobItemController>();
      
        public event EventHandler<PrintJobViewModel> OnPrintJobDeleted;

        public PrintJobDataSource(NSCollectionView view)
        {
            ParentCollectionView = view;
            ParentCollectionView.DataSource = this;
        }

        public override nint GetNumberOfSections(NSCollectionView collectionView)
        {
            return 1;
        }
        
        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            return Data.Count;
        }
        
        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            // The cast yields null if the registered "PrintJobItem" item is not a
            // PrintJobItemController, and the next line then throws.
            var item = collectionView.MakeItem("PrintJobItem", indexPath) as PrintJobItemController;
            item.Job = Data[(int)indexPath.Item];
            item.OnDeleted += PrintJob_OnDeleted;
            // Controllers are kept so Update can detach the handler; without that, a reused item
            // would collect one more subscription on each reload and raise duplicate deletes.
            _controllers.Add(item);
            return item;
        }

        /// <summary>
        /// Handlers are removed before the reload because ReloadData calls GetItem again, which
        /// subscribes afresh.
        /// </summary>
        public void Update(IEnumerable<PrintJobViewModel> jobs)
        {
            _controllers.ForEach(c => c.OnDeleted -= PrintJob_OnDeleted);
            _controllers.Clear();

            Data.Clear();
            // Data keeps the same list instance; the given sequence is copied into it.
            Data.AddRange(jobs);

            ParentCollectionView.ReloadData();
        }

        private void PrintJob_OnDeleted(object sender, PrintJobViewModel e)
        {
            OnPrintJobDeleted?.Invoke(sender, e);
        }
    }
}

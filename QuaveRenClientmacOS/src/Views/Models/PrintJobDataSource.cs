using AppKit;
using Foundation;
using System.Collections.Generic;
using System;


namespace QuaveRen.Client.macOS.Views.Models
{
    /// <summary>
    /// By:
    /// https://docs.microsoft.com/en-us/samples/xamarin/sample-macos-mac/macos-mac-generichostapp-header-spacing/
    /// </summary>
    public class PrintJobDataSource : NSCollectionViewDataSource
    {
        /// <summary>
        /// On print job deleted event
        /// </summary>
        public event EventHandler<PrintJobViewModel> OnPrintJobDeleted;

        /// <summary>
        /// Parent collection view
        /// </summary>
        public NSCollectionView ParentCollectionView { get; set; }

        /// <summary>
        /// Data source data
        /// </summary>
        public List<PrintJobViewModel> Data { get; set; } = new List<PrintJobViewModel>();

        /// <summary>
        /// Item controllers for clean-up
        /// </summary>
        private readonly List<PrintJobItemController> _controllers = new List<PrintJobItemController>();

        /// <summary>
        /// Create data source instance
        /// </summary>
        /// <param name="view"></param>
        public PrintJobDataSource(NSCollectionView view)
        {
            ParentCollectionView = view;
            // The data source registers itself on the view, so each collection view needs its own
            // instance.
            ParentCollectionView.DataSource = this;
        }

        /// <summary>
        /// Just return one section
        /// </summary>
        /// <param name="collectionView"></param>
        /// <returns></returns>
        public override nint GetNumberOfSections(NSCollectionView collectionView)
        {
            // There is only one section, so indexPath.Item indexes Data directly.
            return 1;
        }

        /// <summary>
        /// Return number of items
        /// </summary>
        /// <param name="collectionView"></param>
        /// <param name="section"></param>
        /// <returns></returns>
        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            return Data.Count;  
        }

        /// <summary>
        /// Return single item collection view item (will create custom item)
        /// </summary>
        /// <param name="collectionView"></param>
        /// <param name="indexPath"></param>
        /// <returns></returns>
        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            // The view must have "PrintJobItem" registered as a PrintJobItemController. Otherwise
            // the cast yields null and the next line throws.
            var controller = collectionView.MakeItem("PrintJobItem", indexPath) as PrintJobItemController;
            controller.Job = Data[(int) indexPath.Item];
            // A reused controller keeps one subscription and one list entry, so Update removes
            // each subscription once.
            controller.OnDeleted -= PrintJob_OnDeleted;
            controller.OnDeleted += PrintJob_OnDeleted;
            
            if (!_controllers.Contains(controller)) _controllers.Add(controller);

            return controller;
        }
        
        /// <summary>
        /// Update data source
        /// </summary>
        /// <param name="jobs"></param>
        public void Update(IEnumerable<PrintJobViewModel> jobs)
        {
            // Subscriptions are dropped before reloading, so a reused controller does not raise
            // OnPrintJobDeleted once for each earlier handout.
            _controllers.ForEach(c => c.OnDeleted -= PrintJob_OnDeleted);

            _controllers.Clear();
            
            // The list is refilled in place, so the Data reference stays the same. A null jobs
            // argument makes AddRange throw after Data is already cleared.
            Data.Clear();
            Data.AddRange(jobs);
            ParentCollectionView.ReloadData();
        }

        /// <summary>
        /// On print job deleted
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintJob_OnDeleted(object sender, PrintJobViewModel e)
        {
            // The item controller is passed on as the sender.
            OnPrintJobDeleted?.Invoke(sender, e);
        }
    }
}

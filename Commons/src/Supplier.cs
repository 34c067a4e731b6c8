/*
 * Creates Products on demand and routes its change events to FixupProducts, so products added
 * through the collection point back at this supplier; SupplierID is a plain int key, and Validate
 * never reports a problem.
 */
namespace Commons
{
    using System.Collections.Generic;
    using StemaCore;

    /// <summary>
    /// Supplier side of the Product link; adding or removing in Products sets or clears each Product's
    /// Supplier.
    /// </summary>
    public class Supplier: StemaCore.BaseEntity
    {
        private ICollection<Product> _products;
        private int _supplierID;

        public override void Validate() {}
        public virtual int SupplierID
        {
            get { return this._supplierID; }
            set { this._supplierID = value; }
        }
        public virtual ICollection<Product> Products
        {
            get
            {
                // Lazy creation: the first read builds and subscribes the collection, and every
                // later read returns that same instance.
                if (_products == null)
                {
                    var newCollection = new FixupCollection<Product>();
                    newCollection.CollectionChanged += FixupProducts;
                    _products = newCollection;
                }
                return _products;
            }
        }

        #region Association Fixup
    
        private void FixupProducts(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Product item in e.NewItems)
                {
                    item.Supplier = this;
                }
            }
    
            // Additions are handled before removals; a removed product is cleared only if it still
            // names this supplier, so a product reassigned elsewhere keeps its new supplier.
            if (e.OldItems != null)
            {
                foreach (Product item in e.OldItems)
                {
                    if (object.ReferenceEquals(item.Supplier, this))
                    {
                        item.Supplier = null;
                    }
                }
            }
        }
  
        #endregion
    }
}

/*
 * Holds one category's column values and its product list, and keeps both ends of the
 * category–product link in step. Adding a product to Products makes FixupProducts set that
 * product's Category to this category, and removing one clears it. Product's own fixup then
 * updates that product's CategoryID.
 */
namespace Commons
{
    using System.Collections.Generic;
    using StemaCore;

    public class Category: StemaCore.BaseEntity
    {
        private ICollection<Product> _products;
        private int _categoryID;
        private string _categoryName;
        private string _description;
        private byte[] _picture;

        public override void Validate() {}
        public virtual int CategoryID
        {
            get { return this._categoryID; }
            set { this._categoryID = value; }
        }
        public virtual string CategoryName
        {
            get { return this._categoryName; }
            set { this._categoryName = value; }
        }
        public virtual string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }
        public virtual byte[] Picture
        {
            get { return this._picture; }
            set { this._picture = value; }
        }
        /// <summary>
        /// Created on first read as a FixupCollection wired to FixupProducts, so the getter never
        /// returns null and edits to the list reach the products.
        /// </summary>
        public virtual ICollection<Product> Products
        {
            get
            {
                if (_products == null)
                {
                    var newCollection = new FixupCollection<Product>();
                    newCollection.CollectionChanged += FixupProducts;
                    _products = newCollection;
                }
                return _products;
            }
            // A replacement gets the fixup handler only if it is a FixupCollection; any other
            // ICollection is stored as is, and its edits no longer update Product.Category. The
            // old list's handler is detached so its later edits stop affecting this category.
            set
            {
                if (!object.ReferenceEquals(_products, value))
                {
                    var previousValue = _products as FixupCollection<Product>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupProducts;
                    }
                    _products = value;
                    var newValue = value as FixupCollection<Product>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupProducts;
                    }
                }
            }
        }

        #region Association Fixup
    
        private void FixupProducts(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Product item in e.NewItems)
                {
                    item.Category = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Product item in e.OldItems)
                {
                    // Only clear the link if the product still points here. After p.Category =
                    // other, Product removes p from this list while p.Category is already other,
                    // so nulling it would undo the move.
                    if (object.ReferenceEquals(item.Category, this))
                    {
                        item.Category = null;
                    }
                }
            }
        }
  
        #endregion
    }
}

/*
 * Holds one product's column values and keeps its links to a category, a supplier and order detail
 * lines consistent in both directions. Category and Supplier each pair an object with a key
 * (CategoryID, SupplierID). Setting the object moves this product between the old and new object's
 * Products and copies its key, and setting a key that stops matching the object drops the object.
 * Detail lines added to or removed from Order_Details get their Product set to this product or
 * cleared.
 */
namespace Commons
{
    using System;
    using System.Collections.Generic;
    using StemaCore;

    public class Product: StemaCore.BaseEntity
    {
        private int _productID;
        private string _productName;
        private Nullable<int> _supplierID;
        private Nullable<int> _categoryID;
        private string _quantityPerUnit;
        private Nullable<decimal> _unitPrice;
        private Nullable<short> _unitsInStock;
        private Nullable<short> _unitsOnOrder;
        private Nullable<short> _reorderLevel;
        private bool _discontinued;
        private Category _category;
        private ICollection<OrderDetail> _order_Details;
        private Supplier _supplier;
        /// <summary>
        /// Shared by both key setters. While it is true, a Fixup method that finds its object set
        /// to null keeps the key, because the key setter is about to store a new one.
        /// </summary>
        private bool _settingFK = false;

        public override void Validate() {}
        public virtual int ProductID
        {
            get { return _productID; }
            set { this._productID = value; }
        }
        public virtual string ProductName
        {
            get { return this._productName; }
            set { this._productName = value; }
        }
        /// <summary>
        /// Same pattern as CategoryID, comparing against Supplier.SupplierID and dropping the
        /// Supplier on a mismatch.
        /// </summary>
        public virtual Nullable<int> SupplierID
        {
            get { return this._supplierID; }
            set 
            {
                try
                {
                    _settingFK = true;
                    if(this._supplierID != value)
                    {
                        if (this.Supplier != null && this.Supplier.SupplierID != value) 
                        {
                            this.Supplier = null;
                        }
                        this._supplierID = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
        public virtual Nullable<int> CategoryID
        {
            get { return this._categoryID; }
            set 
            {
                try
                {
                    // Example: Category has CategoryID 3 and the value is 5. The flag is raised
                    // and Category is set to null, so FixupCategory takes this product out of that
                    // category's Products but, seeing the flag, keeps the key; then _categoryID
                    // becomes 5. Null counts as different from any number, so setting null also
                    // drops an attached Category.
                    _settingFK = true;
                    if(this._categoryID != value)
                    {
                        if (this.Category != null && this.Category.CategoryID != value) 
                        {
                            this.Category = null;
                        }
                        this._categoryID = value;
                    }
                }
                finally
                {
                    // Reset in finally so an exception from the fixup cannot leave the flag set
                    // and block later key clearing.
                    _settingFK = false;
                }
            }
        }
        public virtual string QuantityPerUnit
        {
            get { return this._quantityPerUnit; }
            set { this._quantityPerUnit = value; }
        }
        public virtual Nullable<decimal> UnitPrice
        {
            get { return this._unitPrice; }
            set { this._unitPrice = value; }
        }
        public virtual Nullable<short> UnitsInStock
        {
            get { return this._unitsInStock; }
            set { this._unitsInStock = value; }
        }
        public virtual Nullable<short> UnitsOnOrder
        {
            get { return this._unitsOnOrder; }
            set { this._unitsOnOrder = value; }
        }
        public virtual Nullable<short> ReorderLevel
        {
            get { return this._reorderLevel; }
            set { this._reorderLevel = value; }
        }
        public virtual bool Discontinued
        {
            get { return this._discontinued; }
            set { this._discontinued = value; }
        }
        /// <summary>
        /// Compared by reference, so assigning the same category again runs no fixup. The old value
        /// is handed to FixupCategory so this product can leave its Products.
        /// </summary>
        public virtual Category Category
        {
            get { return _category; }
            set
            {
                if (!object.ReferenceEquals(_category, value))
                {
                    var previousValue = _category;
                    _category = value;
                    FixupCategory(previousValue);
                }
            }
        }
        /// <summary>
        /// Created lazily as a FixupCollection wired to FixupOrder_Details. A replacement that is
        /// not a FixupCollection is stored without that wiring, and the old list's handler is
        /// detached.
        /// </summary>
        public virtual ICollection<OrderDetail> Order_Details
        {
            get
            {
                if (_order_Details == null)
                {
                    var newCollection = new FixupCollection<OrderDetail>();
                    newCollection.CollectionChanged += FixupOrder_Details;
                    _order_Details = newCollection;
                }
                return _order_Details;
            }
            set
            {
                if (!object.ReferenceEquals(_order_Details, value))
                {
                    var previousValue = _order_Details as FixupCollection<OrderDetail>;
                    if (previousValue != null)
                    {
                        previousValue.CollectionChanged -= FixupOrder_Details;
                    }
                    _order_Details = value;
                    var newValue = value as FixupCollection<OrderDetail>;
                    if (newValue != null)
                    {
                        newValue.CollectionChanged += FixupOrder_Details;
                    }
                }
            }
        }
        public virtual Supplier Supplier
        {
            get { return _supplier; }
            set
            {
                if (!Object.ReferenceEquals(_supplier, value))
                {
                    var previousValue = _supplier;
                    _supplier = value;
                    FixupSupplier(previousValue);
                }
            }
        }

        #region Association Fixup
    
        /// <summary>
        /// Runs after _category holds the new value. Removing from the old Products fires that
        /// category's FixupProducts, which skips this product because its Category is no longer
        /// that category. Adding to the new Products, when it is a FixupCollection, fires
        /// FixupProducts, which sets Category to the same object, and the setter's reference check
        /// ends the loop there.
        /// </summary>
        private void FixupCategory(Category previousValue)
        {
            if (previousValue != null && previousValue.Products.Contains(this))
            {
                previousValue.Products.Remove(this);
            }
    
            if (Category != null)
            {
                if (!Category.Products.Contains(this))
                {
                    Category.Products.Add(this);
                }
                // Calls the CategoryID setter, which finds matching keys and keeps Category
                // attached.
                if (CategoryID != Category.CategoryID)
                {
                    CategoryID = Category.CategoryID;
                }
            }
            else if (!_settingFK)
            {
                // Reached when Category was set to null directly, for example by
                // Category.FixupProducts after a removal, so the key is cleared to match.
                CategoryID = null;
            }
        }
        /// <summary>
        /// Same steps as FixupCategory for the supplier link, moving this product between the old
        /// and new supplier's Products and copying SupplierID when it differs.
        /// </summary>
        private void FixupSupplier(Supplier previousValue)
        {
            if (previousValue != null && previousValue.Products.Contains(this))
            {
                previousValue.Products.Remove(this);
            }
    
            if (Supplier != null)
            {
                if (!Supplier.Products.Contains(this))
                {
                    Supplier.Products.Add(this);
                }
                if (SupplierID != Supplier.SupplierID)
                {
                    SupplierID = Supplier.SupplierID;
                }
            }
            else if (!_settingFK)
            {
                SupplierID = null;
            }
        }
        /// <summary>
        /// Added detail lines get this product as their Product.
        /// </summary>
        private void FixupOrder_Details(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (OrderDetail item in e.NewItems)
                {
                    item.Product = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (OrderDetail item in e.OldItems)
                {
                    // Cleared only if the line still refers to this product, so a line already
                    // moved to another product keeps that reference.
                    if (object.ReferenceEquals(item.Product, this))
                    {
                        item.Product = null;
                    }
                }
            }
        }
  
        #endregion
    }
}

/*
 * Maps one default route at startup: a bare URL reaches the MainPage action of controller
 * Application1, and id may be omitted.
 */
namespace Commons
{
    using System.Collections.Generic;
    using StemaCore;

    /// <summary>
    /// Customer side of the Order link; adding or removing in Orders sets or clears each Order's
    /// Customer.
    /// </summary>
    public class Customer: StemaCore.BaseEntity
    {
        private ICollection<Order> _orders;
        private string _customerID;

        public override void Validate() {}
        public virtual string CustomerID
        {
            get { return this._customerID; }
            set { this._customerID = value; }
        }
        public virtual ICollection<Order> Orders
        {
            get
            {
                // Created only while the field is null, so the handler is attached once and every
                // caller shares one collection.
                if (_orders == null)
                {
                    var newCollection = new FixupCollection<Order>();
                    newCollection.CollectionChanged += FixupOrders;
                    _orders = newCollection;
                }
                return _orders;
            }
        }

        #region Association Fixup
    
        private void FixupOrders(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Order item in e.NewItems)
                {
                    item.Customer = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Order item in e.OldItems)
                {
                    // Clears the link only while it still points here, so an order already moved
                    // to another customer keeps that newer link after it leaves this list.
                    if (object.ReferenceEquals(item.Customer, this))
                    {
                        item.Customer = null;
                    }
                }
            }
        }
  
        #endregion
    }
}

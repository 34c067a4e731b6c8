/*
 * Makes Orders on its first read and hooks FixupOrders to its changes, so every Order added or
 * removed through the collection has its Shipper set or checked; ShipperID is a plain int key and
 * Validate checks nothing.
 */
namespace Commons
{
    using System.Collections.Generic;
    using StemaCore;

    /// <summary>
    /// Shipper side of the Order link; adding or removing in Orders sets or clears each Order's
    /// Shipper.
    /// </summary>
    public class Shipper: StemaCore.BaseEntity
    {
        private ICollection<Order> _orders;
        private int _shipperID;

        public override void Validate() {}
        public virtual int ShipperID
        {
            get { return this._shipperID; }
            set { this._shipperID = value; }
        }
        public virtual ICollection<Order> Orders
        {
            get
            {
                // A null field means the collection has not been read yet; building it here wires
                // the handler exactly once.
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
                    item.Shipper = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Order item in e.OldItems)
                {
                    // The reference check keeps a removal from undoing a link the order has
                    // already made to a different shipper.
                    if (object.ReferenceEquals(item.Shipper, this))
                    {
                        item.Shipper = null;
                    }
                }
            }
        }
  
        #endregion
    }
}

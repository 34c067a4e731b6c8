/*
 * Lazily creates the Orders collection and subscribes FixupOrders to it, so adding an Order here
 * points it at this employee; EmployeeID is a plain int key and Validate raises no errors.
 */
namespace Commons
{
    using System.Collections.Generic;
    using StemaCore;

    /// <summary>
    /// Employee side of the Order link; adding or removing in Orders sets or clears each Order's
    /// Employee.
    /// </summary>
    public class Employee: StemaCore.BaseEntity
    {
        private ICollection<Order> _orders;
        private int _employeeID;

        public override void Validate() {}
        public virtual int EmployeeID
        {
            get { return this._employeeID; }
            set { this._employeeID = value; }
        }
        public virtual ICollection<Order> Orders
        {
            get
            {
                // The field is set only once, so later reads reuse the same subscribed collection
                // instead of building a new one.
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
                    item.Employee = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (Order item in e.OldItems)
                {
                    // For example, if the order has meanwhile been given another employee,
                    // removing it from this list leaves that other employee in place.
                    if (object.ReferenceEquals(item.Employee, this))
                    {
                        item.Employee = null;
                    }
                }
            }
        }
  
        #endregion
    }
}

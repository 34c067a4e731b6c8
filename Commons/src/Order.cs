/*
 * Holds one order's column values and keeps its links to a customer, an employee, a shipper and
 * order detail lines consistent in both directions. Each single reference pairs a key (CustomerID,
 * EmployeeID, ShipVia) with an object (Customer, Employee, Shipper). Setting the object runs a
 * Fixup method that moves this order between the old and new object's Orders and copies the
 * object's key. Setting a key that no longer matches the object drops the object, and the shared
 * _settingFK flag stops that drop from clearing the key being set.
 */
namespace Commons
{
    using System;
    using System.Collections.Generic;
    using StemaCore;

    public class Order: StemaCore.BaseEntity
    {
        private int _orderID;
        private string _customerID;
        private Nullable<int> _employeeID;
        private Nullable<DateTime> _orderDate;
        private Nullable<DateTime> _requiredDate;
        private Nullable<DateTime> _shippedDate;
        private Nullable<int> _shipVia;
        private Nullable<decimal> _freight;
        private string _shipName;
        private string _shipAddress;
        private string _shipCity;
        private string _shipRegion;
        private string _shipPostalCode;
        private string _shipCountry;
        private Customer _customer;
        private Employee _employee;
        private ICollection<OrderDetail> _order_Details;
        private Shipper _shipper;
        /// <summary>
        /// Shared by all three key setters. While it is true, a Fixup method that finds its object
        /// set to null keeps the key, because the key setter is about to store a new one.
        /// </summary>
        private bool _settingFK = false;

        public override void Validate() {}
        public virtual int OrderID
        {
            get { return _orderID; }
            set { this._orderID = value; }
        }
        public virtual string CustomerID
        {
            get { return this._customerID; }
            set 
            {
                // The flag must be raised before Customer is nulled below. It is reset in finally,
                // so an exception from the fixup cannot leave it set and block later key clearing.
                try
                {
                    _settingFK = true;
                    if(this._customerID != value)
                    {
                        // Example: Customer has CustomerID "A" and the value is "B". Customer is
                        // set to null, FixupCustomer removes this order from that customer's
                        // Orders and, seeing the flag, leaves the key alone, and then the field
                        // becomes "B". Setting "A" again with the same Customer attached changes
                        // nothing.
                        if (this.Customer != null && this.Customer.CustomerID != value) 
                        {
                            this.Customer = null;
                        }
                        this._customerID = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
        public virtual Nullable<int> EmployeeID
        {
            get { return this._employeeID; }
            set 
            {
                try
                {
                    _settingFK = true;
                    // Same pattern as CustomerID. With lifted int? comparison, null differs from
                    // any number, so setting null while an Employee is attached drops the
                    // Employee.
                    if(this._employeeID != value)
                    {
                        if (this.Employee != null && this.Employee.EmployeeID != value) 
                        {
                            this.Employee = null;
                        }
                        this._employeeID = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
        public virtual Nullable<DateTime> OrderDate
        {
            get { return this._orderDate; }
            set { this._orderDate = value; }
        }
        public virtual Nullable<DateTime> RequiredDate
        {
            get { return this._requiredDate; }
            set { this._requiredDate = value; }
        }
        public virtual Nullable<DateTime> ShippedDate
        {
            get { return this._shippedDate; }
            set { this._shippedDate = value; }
        }
        public virtual Nullable<int> ShipVia
        {
            get { return this._shipVia; }
            set 
            {
                try
                {
                    // ShipVia is the key paired with Shipper, and it is compared with
                    // Shipper.ShipperID.
                    _settingFK = true;
                    if(this._shipVia != value)
                    {
                        if (this.Shipper != null && this.Shipper.ShipperID != value) 
                        {
                            this.Shipper = null;
                        }
                        this._shipVia = value;
                    }
                }
                finally
                {
                    _settingFK = false;
                }
            }
        }
        public virtual Nullable<decimal> Freight
        {
            get { return this._freight; }
            set { this._freight = value; }
        }
        public virtual string ShipName
        {
            get { return this._shipName; }
            set { this._shipName = value; }
        }
        public virtual string ShipAddress
        {
            get { return this._shipAddress; }
            set { this._shipAddress = value; }
        }
        public virtual string ShipCity
        {
            get { return this._shipCity; }
            set { this._shipCity = value; }
        }
        public virtual string ShipRegion
        {
            get { return this._shipRegion; }
            set { this._shipRegion = value; }
        }
        public virtual string ShipPostalCode
        {
            get { return this._shipPostalCode; }
            set { this._shipPostalCode = value; }
        }
        public virtual string ShipCountry
        {
            get { return this._shipCountry; }
            set { this._shipCountry = value; }
        }
        /// <summary>
        /// Compared by reference, so assigning the same object again runs no fixup. The old object
        /// is kept so FixupCustomer can take this order out of its Orders.
        /// </summary>
        public virtual Customer Customer
        {
            get { return _customer; }
            set
            {
                if (!object.ReferenceEquals(_customer, value))
                {
                    var previousValue = _customer;
                    _customer = value;
                    FixupCustomer(previousValue);
                }
            }
        }
        public virtual Employee Employee
        {
            get { return _employee; }
            set
            {
                if (!object.ReferenceEquals(_employee, value))
                {
                    var previousValue = _employee;
                    _employee = value;
                    FixupEmployee(previousValue);
                }
            }
        }
        /// <summary>
        /// Created lazily as a FixupCollection wired to FixupOrder_Details, so added detail lines
        /// get their Order pointed here. A replacement that is not a FixupCollection is stored
        /// without that wiring, and the old list's handler is detached.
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
        public virtual Shipper Shipper
        {
            get { return _shipper; }
            set
            {
                if (!Object.ReferenceEquals(_shipper, value))
                {
                    var previousValue = _shipper;
                    _shipper = value;
                    FixupShipper(previousValue);
                }
            }
        }

        #region Association Fixup
    
        /// <summary>
        /// Runs after _customer already holds the new value. Removing from the previous Orders and
        /// then adding to the new one behind a Contains guard keeps this order out of the old list
        /// and in the new list only once. The key is copied only when it differs; the CustomerID
        /// setter then finds matching keys and leaves Customer attached.
        /// </summary>
        private void FixupCustomer(Customer previousValue)
        {
            if (previousValue != null && previousValue.Orders.Contains(this))
            {
                previousValue.Orders.Remove(this);
            }
    
            if (Customer != null)
            {
                if (!Customer.Orders.Contains(this))
                {
                    Customer.Orders.Add(this);
                }
                if (CustomerID != Customer.CustomerID)
                {
                    CustomerID = Customer.CustomerID;
                }
            }
            else if (!_settingFK)
            {
                // Reached when Customer was set to null directly, so the key is cleared to match.
                // When the CustomerID setter dropped Customer, _settingFK is true, and the new key
                // that setter stores survives.
                CustomerID = null;
            }
        }
        /// <summary>
        /// Same steps as FixupCustomer for the Employee link; EmployeeID is copied from the new
        /// Employee when they differ and cleared when Employee is set to null outside a key setter.
        /// </summary>
        private void FixupEmployee(Employee previousValue)
        {
            if (previousValue != null && previousValue.Orders.Contains(this))
            {
                previousValue.Orders.Remove(this);
            }
    
            if (Employee != null)
            {
                if (!Employee.Orders.Contains(this))
                {
                    Employee.Orders.Add(this);
                }
                if (EmployeeID != Employee.EmployeeID)
                {
                    EmployeeID = Employee.EmployeeID;
                }
            }
            else if (!_settingFK)
            {
                EmployeeID = null;
            }
        }
        /// <summary>
        /// Same steps as FixupCustomer, with ShipVia as the key, copied from Shipper.ShipperID.
        /// </summary>
        private void FixupShipper(Shipper previousValue)
        {
            if (previousValue != null && previousValue.Orders.Contains(this))
            {
                previousValue.Orders.Remove(this);
            }
    
            if (Shipper != null)
            {
                if (!Shipper.Orders.Contains(this))
                {
                    Shipper.Orders.Add(this);
                }
                if (ShipVia != Shipper.ShipperID)
                {
                    ShipVia = Shipper.ShipperID;
                }
            }
            else if (!_settingFK)
            {
                ShipVia = null;
            }
        }
        /// <summary>
        /// Runs after the detail list changes. Each added line gets this order as its Order.
        /// </summary>
        private void FixupOrder_Details(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (OrderDetail item in e.NewItems)
                {
                    item.Order = this;
                }
            }
    
            if (e.OldItems != null)
            {
                foreach (OrderDetail item in e.OldItems)
                {
                    // Cleared only if the line still refers to this order, so a line already moved
                    // to another order keeps that reference.
                    if (object.ReferenceEquals(item.Order, this))
                    {
                        item.Order = null;
                    }
                }
            }
        }
  
        #endregion
    }
}

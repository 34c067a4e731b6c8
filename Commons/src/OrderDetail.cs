/*
 * Each setter compares by reference and, on a real change, stores the new value before calling its
 * fixup, which takes the detail out of the old parent's Order_Details and puts it into the new
 * one's. Storing first matters: when that collection's change handler sets the reference back on
 * this detail, the value already matches and the call stops there.
 */
namespace Commons
{
    using StemaCore;

    /// <summary>
    /// Order line whose Order and Product are kept in step with their Order_Details collections.
    /// </summary>
    public class OrderDetail: StemaCore.BaseEntity
    {
        private Order _order;
        private Product _product;

        public override void Validate() {}
        public virtual Order Order
        {
            get { return _order; }
            set
            {
                if (!object.ReferenceEquals(_order, value))
                {
                    var previousValue = _order;
                    _order = value;
                    FixupOrder(previousValue);
                }
            }
        }
        public virtual Product Product
        {
            get { return _product; }
            set
            {
                if (!object.ReferenceEquals(_product, value))
                {
                    var previousValue = _product;
                    _product = value;
                    FixupProduct(previousValue);
                }
            }
        }

        #region Association Fixup
    
        private void FixupOrder(Order previousValue)
        {
            // The Contains checks keep each side from acting twice; moving from first to second
            // removes the detail from first.Order_Details, then adds it to second.Order_Details
            // only if it is not there yet.
            if (previousValue != null && previousValue.Order_Details.Contains(this))
            {
                previousValue.Order_Details.Remove(this);
            }
    
            if (Order != null && !Order.Order_Details.Contains(this))
            {
                Order.Order_Details.Add(this);
            }
        }
    
        private void FixupProduct(Product previousValue)
        {
            if (previousValue != null && previousValue.Order_Details.Contains(this))
            {
                previousValue.Order_Details.Remove(this);
            }
    
            if (Product != null && !Product.Order_Details.Contains(this))
            {
                Product.Order_Details.Add(this);
            }
        }
  
        #endregion
    }
}

/*
 * Checks the links between entities from both ends: setting a reference, adding or removing in a
 * collection, or changing a foreign key must leave the reference, the key and both collections
 * agreeing. Each test builds entities in memory and asserts after every step, so a failure points
 * at the step that broke the link.
 */
using Commons;
using Xunit;

namespace Tests
{
    public class CommonsTests
    {
        [Fact]
        public void CategoryAndProductKeepReferenceKeyAndCollectionsInStep()
        {
            var first = new Category { CategoryID = 1 };
            var second = new Category { CategoryID = 2 };
            var product = new Product();

            first.Products.Add(product);
            Assert.Same(first, product.Category);
            Assert.Equal(1, product.CategoryID);

            product.Category = second;
            Assert.Empty(first.Products);
            Assert.Contains(product, second.Products);
            Assert.Equal(2, product.CategoryID);

            // Setting the key to a value that matches neither category drops the reference and
            // removes the product from second.Products, while the new key itself is kept.
            product.CategoryID = 3;
            Assert.Null(product.Category);
            Assert.Empty(second.Products);
            Assert.Equal(3, product.CategoryID);

            // Removing through the collection clears both the reference and the nullable key,
            // unlike setting the key, which keeps it.
            first.Products.Add(product);
            first.Products.Remove(product);
            Assert.Null(product.Category);
            Assert.Null(product.CategoryID);
        }

        [Fact]
        public void SupplierAndProductKeepReferenceKeyAndCollectionsInStep()
        {
            var first = new Supplier { SupplierID = 1 };
            var second = new Supplier { SupplierID = 2 };
            var product = new Product();

            first.Products.Add(product);
            Assert.Same(first, product.Supplier);
            Assert.Equal(1, product.SupplierID);

            product.Supplier = second;
            Assert.Empty(first.Products);
            Assert.Contains(product, second.Products);
            Assert.Equal(2, product.SupplierID);

            product.SupplierID = 3;
            Assert.Null(product.Supplier);
            Assert.Empty(second.Products);
            Assert.Equal(3, product.SupplierID);

            first.Products.Add(product);
            first.Products.Remove(product);
            Assert.Null(product.Supplier);
            Assert.Null(product.SupplierID);
        }

        [Fact]
        public void OrderKeepsCustomerEmployeeAndShipperInStepWithTheirKeys()
        {
            // Order links to Shipper through ShipVia rather than a ShipperID, so ShipVia is the
            // key that follows the shipper here.
            var customer = new Customer { CustomerID = "ALFKI" };
            var employee = new Employee { EmployeeID = 4 };
            var shipper = new Shipper { ShipperID = 2 };
            var order = new Order();

            customer.Orders.Add(order);
            order.Employee = employee;
            shipper.Orders.Add(order);
            Assert.Same(customer, order.Customer);
            Assert.Equal("ALFKI", order.CustomerID);
            Assert.Contains(order, employee.Orders);
            Assert.Equal(4, order.EmployeeID);
            Assert.Same(shipper, order.Shipper);
            Assert.Equal(2, order.ShipVia);

            // Changing the keys by hand detaches Customer and Shipper and empties their Orders,
            // while Employee, untouched, stays linked until it is removed below.
            order.CustomerID = "BONAP";
            order.ShipVia = 3;
            Assert.Null(order.Customer);
            Assert.Empty(customer.Orders);
            Assert.Equal("BONAP", order.CustomerID);
            Assert.Null(order.Shipper);
            Assert.Empty(shipper.Orders);
            Assert.Equal(3, order.ShipVia);

            employee.Orders.Remove(order);
            Assert.Null(order.Employee);
            Assert.Null(order.EmployeeID);
        }

        [Fact]
        public void OrderDetailMovesBetweenOrdersAndFollowsItsProduct()
        {
            var first = new Order();
            var second = new Order();
            var product = new Product();
            var detail = new OrderDetail();

            // OrderDetail has no key checks here; only its references and the two Order_Details
            // collections are compared.
            first.Order_Details.Add(detail);
            product.Order_Details.Add(detail);
            Assert.Same(first, detail.Order);
            Assert.Same(product, detail.Product);

            detail.Order = second;
            Assert.Empty(first.Order_Details);
            Assert.Contains(detail, second.Order_Details);

            product.Order_Details.Remove(detail);
            Assert.Null(detail.Product);
        }

        [Fact]
        public void RegionAndTerritoryStayInStepBothWays()
        {
            var first = new Region();
            var second = new Region();
            var territory = new Territory();

            first.Territories.Add(territory);
            Assert.Same(first, territory.Region);

            territory.Region = second;
            Assert.Empty(first.Territories);
            Assert.Contains(territory, second.Territories);

            // Setting the reference to null must also take the territory out of the old region's
            // collection.
            territory.Region = null;
            Assert.Empty(second.Territories);
        }

        [Fact]
        public void FixupCollectionIgnoresSecondInsertAndClearDropsEachBackLink()
        {
            var category = new Category();
            var a = new Product();
            var b = new Product();

            category.Products.Add(a);
            // The second Add of the same product is ignored, so the count is 2, not 3.
            category.Products.Add(a);
            category.Products.Add(b);
            Assert.Equal(2, category.Products.Count);

            // Clear must unlink every product, not just empty the list.
            category.Products.Clear();
            Assert.Null(a.Category);
            Assert.Null(b.Category);
        }
    }
}

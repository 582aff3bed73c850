-- The sample database's catalog: tables, procedures, a view, a trigger and a function.
INSERT INTO sysobjects VALUES (1, 'Customers', 'U'), (2, 'Orders', 'U'), (3, 'OrderLines', 'U'), (4, 'Products', 'U'),
	(10, 'GetCustomerOrders', 'P'), (11, 'AddOrder', 'P'), (12, 'DeleteProduct', 'P'),
	(20, 'CustomerOrderTotals', 'V'), (30, 'trgOrderLinesTotal', 'TR'), (40, 'fnOrderCount', 'FN');

INSERT INTO syscolumns VALUES (1, 1, 'CustomerID', 56, 4), (1, 2, 'Name', 167, 50), (1, 3, 'City', 167, 30), (1, 4, 'Email', 231, 100),
	(2, 1, 'OrderID', 56, 4), (2, 2, 'CustomerID', 56, 4), (2, 3, 'OrderDate', 61, 8), (2, 4, 'OrderTotal', 106, 9),
	(3, 1, 'OrderID', 56, 4), (3, 2, 'ProductID', 56, 4), (3, 3, 'Quantity', 56, 4),
	(4, 1, 'ProductID', 56, 4), (4, 2, 'Name', 167, 50), (4, 3, 'Price', 106, 9), (4, 4, 'Discontinued', 104, 1);

INSERT INTO syscomments (id, colid, text) VALUES
	(10, 1, 'CREATE PROCEDURE GetCustomerOrders @CustomerID int AS\nSELECT o.OrderID, o.OrderDate, o.OrderTotal\nFROM Orders o\nWHERE o.CustomerID = @CustomerID\nORDER BY o.OrderDate\n'),
	(11, 1, 'CREATE PROCEDURE AddOrder @CustomerID int, @ProductID int, @Quantity int AS\nDECLARE @OrderID int\nINSERT INTO Orders (CustomerID, OrderDate, OrderTotal) VALUES (@CustomerID, GETDATE(), 0)\n'),
	(11, 2, 'SET @OrderID = SCOPE_IDENTITY()\nINSERT INTO OrderLines (OrderID, ProductID, Quantity) VALUES (@OrderID, @ProductID, @Quantity)\nSELECT @OrderID\n'),
	(12, 1, 'CREATE PROCEDURE DeleteProduct @ProductID int AS\nUPDATE Products SET Discontinued = 1 WHERE ProductID = @ProductID\n'),
	(20, 1, 'CREATE VIEW CustomerOrderTotals AS\nSELECT c.CustomerID, c.Name, SUM(o.OrderTotal) AS Total\nFROM Customers c INNER JOIN Orders o ON o.CustomerID = c.CustomerID\nGROUP BY c.CustomerID, c.Name\n'),
	(30, 1, 'CREATE TRIGGER trgOrderLinesTotal ON OrderLines FOR INSERT AS\nUPDATE Orders SET OrderTotal = OrderTotal + (SELECT SUM(i.Quantity * p.Price) FROM inserted i INNER JOIN Products p ON p.ProductID = i.ProductID WHERE i.OrderID = Orders.OrderID)\n'),
	(40, 1, 'CREATE FUNCTION fnOrderCount (@CustomerID int) RETURNS int AS\nBEGIN\nRETURN (SELECT COUNT(*) FROM Orders WHERE CustomerID = @CustomerID)\nEND\n');

-- Logins: sa for SQL Server authentication, surfer for the stand-in's Windows logins.
CREATE USER IF NOT EXISTS sa@localhost IDENTIFIED BY 'Surfer-sa1';
CREATE USER IF NOT EXISTS surfer@localhost IDENTIFIED BY 'Surfer-win1';
GRANT SELECT, EXECUTE ON *.* TO sa@localhost, surfer@localhost;

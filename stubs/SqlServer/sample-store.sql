-- A small store for the SQL Server stand-in: run with sqlite3 on the stand-in's database file.
INSERT INTO Configuration (StoreName) VALUES ('Main Street');
INSERT INTO Item (ItemLookupCode, Description, Price, PriceA) VALUES ('SKU1', 'Widget', 12.50, 11.00), ('SKU2', 'Gadget', 3.25, 3.00), ('SKU3', 'Gizmo', 40.00, 38.00);
INSERT INTO Item (ItemLookupCode, Description, Price, ItemNotDiscountable) VALUES ('GIFT25', 'Gift card', 25.00, 1);
INSERT INTO Tender (Code, Description, DisplayOrder) VALUES ('CASH', 'Cash', 1);
INSERT INTO Customer (AccountNumber, FirstName, LastName, EmailAddress, PriceLevel) VALUES ('A1', 'Ann', 'Lee', 'ann@example.com', 0), ('B2', 'Bo', 'Kim', 'bo@example.com', 0);

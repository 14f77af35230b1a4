-- A small schema for trying CodeBuilder against the SQL Server stand-in.
create table Orders (
  OrderID int IDENTITY(1,1) NOT NULL,
  CustomerName nvarchar(50) NOT NULL,
  Memo nvarchar(200) NULL,
  Price decimal(10,2) NOT NULL,
  Qty int NOT NULL,
  Total AS (Price*Qty),
  OrderDate datetime NULL,
  CONSTRAINT PK_Orders PRIMARY KEY (OrderID)
)
GO
EXEC sp_addextendedproperty 'MS_Description', N'客户名称', 'user', 'dbo', 'table', 'Orders', 'column', 'CustomerName'
GO
create table Logs (
  Message nvarchar(100) NULL,
  Level int NOT NULL
)
GO
insert into Orders (CustomerName, Memo, Price, Qty, OrderDate) values (N'张三', N'first', 9.50, 2, '2008-05-01 10:30:00')
GO

-- Stand-in on SQLite for the SQL Server procedure sp_GetDataStockBefor7Day @Code:
-- the close of stock @Code seven sessions before its last one, and the change since.
SELECT w.close_price AS ClosePrice, l.close_price - w.close_price AS Change,
       (l.close_price - w.close_price) / w.close_price * 100 AS ChangePercent
FROM (SELECT close_price FROM stock_data WHERE code = @Code ORDER BY date DESC LIMIT 1) l
JOIN (SELECT close_price FROM stock_data WHERE code = @Code ORDER BY date DESC LIMIT 1 OFFSET 7) w;

-- Stand-in on SQLite for the SQL Server procedure TopCPAnhHuong @date, @lastDate, @exCode:
-- the ten stocks of exchange @exCode that moved its index most between the trading days @lastDate and @date, in index
-- points: the stock's market cap change over the exchange's market cap on @lastDate, times the index close on @lastDate.
SELECT d.code AS Code,
       (d.market_cap - l.market_cap)
       / (SELECT SUM(t.market_cap) FROM stock_data t JOIN stock_code ts ON ts.code = t.code
          WHERE t.date = datetime(@lastDate, 'start of day') AND length(t.code) = 3 AND ts.vs_exchange_code = @exCode)
       * (SELECT i.close_price FROM stock_data i WHERE i.date = datetime(@lastDate, 'start of day')
          AND i.code = CASE @exCode WHEN 'HNX' THEN 'HNX-Index' WHEN 'UPCOM' THEN 'UPCOM-Index' ELSE 'VN-Index' END) AS Point
FROM stock_data d
JOIN stock_code s ON s.code = d.code
JOIN stock_data l ON l.code = d.code AND l.date = datetime(@lastDate, 'start of day')
WHERE d.date = datetime(@date, 'start of day') AND length(d.code) = 3 AND s.vs_exchange_code = @exCode
ORDER BY ABS(Point) DESC
LIMIT 10;

-- Stand-in on SQLite for the SQL Server procedure GetExchangeIndex @date, @code:
-- the indexes (codes ending in -Index), or only @code, on the trading day @date, with their 52-week high and low.
SELECT d.code AS Code, d.close_price AS Price, d.change AS Change, d.per_change * 100 AS PerChange,
       d.total_volume AS Klgd, d.total_value AS Gtgd, d.highest AS Highest, d.lowest AS Lowest,
       d.buy_foreign_quantity AS NNmua, d.sell_foreign_quantity AS NNban, d.market_cap AS MarketCap,
       (SELECT MAX(y.highest) FROM stock_data y WHERE y.code = d.code AND y.date > datetime(@date, 'start of day', '-1 year') AND y.date <= d.date) AS Highest52T,
       (SELECT MIN(y.lowest) FROM stock_data y WHERE y.code = d.code AND y.date > datetime(@date, 'start of day', '-1 year') AND y.date <= d.date) AS Lowest52T,
       COALESCE(m.last_update, d.date) AS LastUpdate
FROM stock_data d
LEFT JOIN stock_current_index_minute m ON m.code = d.code
WHERE d.date = datetime(@date, 'start of day') AND d.code LIKE '%-Index' AND (IFNULL(@code, '') = '' OR d.code = @code)
ORDER BY d.code;

-- Stand-in on SQLite for the SQL Server procedure GetMapData @date, @exCode, @gicId, @orderBy:
-- the stocks (three-letter codes) of exchange @exCode (VN30, HNX30: its blue chips) and of GICS industry @gicId (0: all)
-- on the trading day @date, with the close of seven sessions before, biggest first by @orderBy (vol, val or marketcap).
SELECT b.name AS name, d.code AS code, s.vs_exchange_code AS exchange_code, d.close_price AS index_price, d.change AS change,
       d.per_change * 100 AS change_percent, d.total_volume AS total_vol, d.total_value AS total_val, d.basic_price AS basicPrice,
       d.buy_foreign_quantity AS buy_foreign_quantity, d.sell_foreign_quantity AS sell_foreign_quantity,
       w.close_price AS price7Day, d.close_price - w.close_price AS change7Day, (d.close_price - w.close_price) / w.close_price AS perChange7Day,
       d.market_cap AS marketCap
FROM stock_data d
JOIN stock_code s ON s.code = d.code
LEFT JOIN business_company b ON b.code = d.code
LEFT JOIN stock_data w ON w.code = d.code
     AND w.date = (SELECT p.date FROM stock_data p WHERE p.code = d.code AND p.date < d.date ORDER BY p.date DESC LIMIT 1 OFFSET 6)
WHERE d.date = datetime(@date, 'start of day') AND length(d.code) = 3
  AND CASE @exCode WHEN 'VN30' THEN s.blue_chip = 1 WHEN 'HNX30' THEN s.blue_chip = 2 ELSE s.vs_exchange_code = @exCode END
  AND (@gicId = 0 OR b.profession_gics_id = @gicId)
ORDER BY CASE @orderBy WHEN 'val' THEN d.total_value WHEN 'marketcap' THEN d.market_cap ELSE d.total_volume END DESC;

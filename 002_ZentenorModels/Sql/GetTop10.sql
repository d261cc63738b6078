-- Stand-in on SQLite for the SQL Server procedure GetTop10 @type, @date, @preDate, @dateXPhien, @date7Phien, @exCode, @orderBy:
-- the ten stocks of exchange @exCode on the trading day @date ranked by @orderBy (tang, giam: change; klgd, gtgd: volume,
-- value; nnMua, nnBan: foreign net buying, net selling), all taken over the sessions from @dateXPhien to @date
-- (@type sessions); the tooltip holds the day's figures and the change since the close of @date7Phien.
SELECT d.code AS code, s.vs_exchange_code AS exchange_code, d.close_price AS index_price, d.basic_price AS basic_price,
       d.close_price - x.basic_price AS change, (d.close_price - x.basic_price) / x.basic_price * 100 AS change_percent,
       w.vol AS total_vol, w.val AS total_val, w.mua AS nnMuaVol, w.ban AS nnBanVol,
       d.code AS tooltipCode, b.name AS tooltipName, d.close_price AS tooltipPrice, d.total_value AS tooltipValue,
       d.total_volume AS tooltipVolume, d.buy_foreign_quantity AS tooltipNNMuaVol, d.sell_foreign_quantity AS tooltipNNBanVol,
       d.change AS tooltipChange, d.per_change * 100 AS tooltipPerChange, p7.close_price AS tooltip7DayPrice,
       d.close_price - p7.close_price AS s7DayChange, (d.close_price - p7.close_price) / p7.close_price * 100 AS s7DayPerChange
FROM stock_data d
JOIN stock_code s ON s.code = d.code
LEFT JOIN business_company b ON b.code = d.code
LEFT JOIN stock_data x ON x.code = d.code AND x.date = datetime(@dateXPhien, 'start of day')
LEFT JOIN stock_data p7 ON p7.code = d.code AND p7.date = datetime(@date7Phien, 'start of day')
JOIN (SELECT code, SUM(total_volume) AS vol, SUM(total_value) AS val, SUM(buy_foreign_quantity) AS mua, SUM(sell_foreign_quantity) AS ban
      FROM stock_data WHERE date >= datetime(@dateXPhien, 'start of day') AND date <= datetime(@date, 'start of day')
      GROUP BY code) w ON w.code = d.code
WHERE d.date = datetime(@date, 'start of day') AND length(d.code) = 3 AND s.vs_exchange_code = @exCode
ORDER BY CASE @orderBy WHEN 'tang' THEN -change_percent WHEN 'giam' THEN change_percent WHEN 'klgd' THEN -total_vol
                       WHEN 'gtgd' THEN -total_val WHEN 'nnMua' THEN nnBanVol - nnMuaVol ELSE nnMuaVol - nnBanVol END
LIMIT 10;

-- Stand-in on SQLite for the SQL Server procedure StatisticsNnVonTiLe @type, @currentYear, @currentMonth, @currentDay, @lastTradingDate:
-- the stocks of exchange @type (empty: all) with their foreign ownership (stock_data_match_ndtnn_date) on their last day up to
-- the trading day @lastTradingDate: room (nn_von, the share foreigners may hold), held share (nn_tile), room left (quyet_dinh),
-- change of the held share since the day before (tangGiam); uptrendStock / downtrendStock: the close rose / fell over the last
-- five sessions; isFind2Day, 3Day, 4Day: the held share fell on each of the last 2, 3, 4 days; highest held share first.
WITH nn AS (
    SELECT n.*, ROW_NUMBER() OVER (PARTITION BY n.code ORDER BY n.date DESC) AS k,
           n.owner_ratio < LEAD(n.owner_ratio) OVER (PARTITION BY n.code ORDER BY n.date DESC) AS fell,
           n.owner_ratio - LEAD(n.owner_ratio) OVER (PARTITION BY n.code ORDER BY n.date DESC) AS change
    FROM stock_data_match_ndtnn_date n
    WHERE n.date <= datetime(@lastTradingDate, 'start of day')
), price AS (
    SELECT d.code, d.close_price, d.listing_volume, ROW_NUMBER() OVER (PARTITION BY d.code ORDER BY d.date DESC) AS k
    FROM stock_data d
    WHERE d.date <= datetime(@lastTradingDate, 'start of day')
)
SELECT b.id, n.code AS stock_code, b.name, s.vs_exchange_code AS exchange, n.code AS exCode,
       n.total_room AS nn_von, n.change AS tangGiam, n.owner_ratio AS nn_tile, n.remain_room AS quyet_dinh,
       NULL AS phuong_tien, NULL AS suatHan, p0.listing_volume AS so_luong_co_phieu, p0.listing_volume AS outTotalShares,
       IFNULL(p0.close_price > p5.close_price, 0) AS uptrendStock, IFNULL(p0.close_price < p5.close_price, 0) AS downtrendStock,
       (SELECT IFNULL(SUM(f.fell), 0) = 2 FROM nn f WHERE f.code = n.code AND f.k <= 2) AS isFind2Day,
       (SELECT IFNULL(SUM(f.fell), 0) = 3 FROM nn f WHERE f.code = n.code AND f.k <= 3) AS isFind3Day,
       (SELECT IFNULL(SUM(f.fell), 0) = 4 FROM nn f WHERE f.code = n.code AND f.k <= 4) AS isFind4Day
FROM nn n
JOIN stock_code s ON s.code = n.code
LEFT JOIN business_company b ON b.code = n.code
LEFT JOIN price p0 ON p0.code = n.code AND p0.k = 1
LEFT JOIN price p5 ON p5.code = n.code AND p5.k = 5
WHERE n.k = 1 AND (IFNULL(@type, '') = '' OR s.vs_exchange_code = @type)
ORDER BY n.owner_ratio DESC;

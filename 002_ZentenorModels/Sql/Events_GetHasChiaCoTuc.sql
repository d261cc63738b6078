-- Stand-in on SQLite for the SQL Server procedure Events_GetHasChiaCoTuc @priceVnd:
-- the stocks that paid a cash dividend (events type 1, cate_id 0) of @priceVnd VND a share or more within the last year,
-- each with its latest such dividend and ex-right day (date_gd_khq).
SELECT e.code AS code, c.price_vnd AS price_vnd, MAX(e.date_gd_khq) AS date_gd_khq
FROM events e
JOIN event_cotuc c ON c.event_id = e.id
WHERE e.type = 1 AND e.cate_id = 0 AND c.price_vnd >= @priceVnd AND e.date_gd_khq >= datetime('now', 'start of day', '-1 year')
GROUP BY e.code;

-- Stand-in on SQLite for the SQL Server procedure zentenor_Company_LoadFinanceTopEPS @code:
-- the ten active companies of the GICS industry of @code with the highest EPS (value_for_eps over the listed shares),
-- with their P/E, close and day, on their last trading day.
SELECT b.code AS code, c.value_for_eps / d.listing_volume AS EPS,
       d.close_price * 1000 / (c.value_for_eps / d.listing_volume) AS PE, d.close_price AS close_price, d.date AS trading_date
FROM business_company b
JOIN business_company me ON me.code = @code AND me.profession_gics_id = b.profession_gics_id
JOIN cstc_hientai c ON c.code = b.code
JOIN stock_data d ON d.code = b.code AND d.date = (SELECT MAX(x.date) FROM stock_data x WHERE x.code = b.code)
WHERE b.is_active = 1 AND d.listing_volume > 0 AND c.value_for_eps <> 0
ORDER BY EPS DESC
LIMIT 10;

-- Stand-in on SQLite for the SQL Server procedure GetTop5Nganh @date, @exCode:
-- the five GICS industries (profession name "parent/industry") whose stocks on exchange @exCode traded the most value on @date.
SELECT p.name AS name, SUM(d.total_value) AS totalVal
FROM stock_data d
JOIN stock_code s ON s.code = d.code
JOIN business_company b ON b.code = d.code
JOIN profession p ON p.id = b.profession_gics_id
WHERE d.date = datetime(@date, 'start of day') AND UPPER(s.vs_exchange_code) = UPPER(@exCode)
GROUP BY p.id, p.name
ORDER BY totalVal DESC
LIMIT 5;

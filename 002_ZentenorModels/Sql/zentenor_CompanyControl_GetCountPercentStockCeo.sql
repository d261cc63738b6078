-- Stand-in on SQLite for the SQL Server procedure zentenor_CompanyControl_GetCountPercentStockCeo @code:
-- the share of company @code that its CEOs (active position 'Tổng giám đốc') hold.
SELECT IFNULL(SUM(ps.percent), 0) AS Tyle
FROM company_person_position_map m
JOIN position pos ON pos.id = m.id_position AND pos.name = 'Tổng giám đốc'
JOIN person_stock ps ON ps.person_id = m.id_person AND ps.code = m.stock_code AND ps.is_active = 1
WHERE m.stock_code = @code AND m.is_active = 1;

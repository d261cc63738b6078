-- Stand-in on SQLite for the SQL Server procedure sp_getCompanyDebtBank @Code, @Type, @IsYear:
-- the debts of type @Type of company @Code by category over its last four years (@IsYear 1, quarter 0) or quarters:
-- each category that has a row in them, for each of the four periods (a NULL value where it has none).
WITH period AS (
    SELECT DISTINCT year, quarter FROM debt_bank
    WHERE code = @Code AND type = @Type AND ((@IsYear = 1 AND quarter = 0) OR (@IsYear = 0 AND quarter > 0))
    ORDER BY year DESC, quarter DESC LIMIT 4
)
SELECT p.year AS Year, p.quarter AS Quarter, c.category_name AS CategoryName, d.value AS Value
FROM period p
CROSS JOIN debt_category c
LEFT JOIN debt_bank d ON d.code = @Code AND d.type = @Type AND d.year = p.year AND d.quarter = p.quarter AND d.category_id = c.category_id
WHERE c.category_id IN (SELECT x.category_id FROM debt_bank x JOIN period y ON y.year = x.year AND y.quarter = x.quarter WHERE x.code = @Code AND x.type = @Type)
ORDER BY c.category_id, p.year DESC, p.quarter DESC;

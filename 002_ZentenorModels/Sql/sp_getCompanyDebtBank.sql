-- Stand-in on SQLite for the SQL Server procedure sp_getCompanyDebtBank @Code, @Type, @IsYear:
-- the debts of type @Type of company @Code by category over its last four years (@IsYear 1, quarter 0) or quarters.
WITH period AS (
    SELECT DISTINCT year, quarter FROM debt_bank
    WHERE code = @Code AND type = @Type AND ((@IsYear = 1 AND quarter = 0) OR (@IsYear = 0 AND quarter > 0))
    ORDER BY year DESC, quarter DESC LIMIT 4
)
SELECT d.year AS Year, d.quarter AS Quarter, c.category_name AS CategoryName, d.value AS Value
FROM debt_bank d
JOIN period p ON p.year = d.year AND p.quarter = d.quarter
JOIN debt_category c ON c.category_id = d.category_id
WHERE d.code = @Code AND d.type = @Type
ORDER BY d.category_id, d.year DESC, d.quarter DESC;

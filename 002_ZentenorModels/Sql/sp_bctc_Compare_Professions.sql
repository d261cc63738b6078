-- Stand-in on SQLite for the SQL Server procedure sp_bctc_Compare_Professions @Code, @Type:
-- the ratios of company @Code (cstc_quy) beside the average of its GICS industry, for its last quarter (@Type 1)
-- or its last full year (quarter 4).
WITH period AS (
    SELECT year, quarter FROM cstc_quy WHERE code = @Code AND (@Type = 1 OR quarter = 4) ORDER BY year DESC, quarter DESC LIMIT 1
), q AS (
    SELECT c.*, b.profession_gics_id FROM cstc_quy c
    JOIN business_company b ON b.code = c.code
    JOIN period ON period.year = c.year AND period.quarter = c.quarter
), ratio(idx, name) AS (
    VALUES (1, 'EPS'), (2, 'PE'), (3, 'PB'), (4, 'ROA'), (5, 'ROE')
)
SELECT r.name AS ColumName,
       (SELECT CASE r.name WHEN 'EPS' THEN eps WHEN 'PE' THEN pe WHEN 'PB' THEN pb WHEN 'ROA' THEN roa ELSE roe END
        FROM q WHERE q.code = @Code) AS ValueCompany,
       (SELECT AVG(CASE r.name WHEN 'EPS' THEN eps WHEN 'PE' THEN pe WHEN 'PB' THEN pb WHEN 'ROA' THEN roa ELSE roe END)
        FROM q WHERE q.profession_gics_id = (SELECT profession_gics_id FROM business_company WHERE code = @Code)) AS ValueProfession
FROM ratio r
ORDER BY r.idx;

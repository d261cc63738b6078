-- Stand-in on SQLite for the SQL Server procedure bctc_quarter_getbycondition @Code, @Typebc, @Type_view, @PageIndex:
-- the quarterly report of company @Code (@Typebc 1: business results, bctc_kqkd_*; 2: balance sheet, bctc_cdkt_*), items of
-- view @Type_view, over four quarters, oldest first (ValueYear1) to newest (ValueYear4), page @PageIndex going back four
-- quarters a page. A first row without a name holds the newest quarter shown (year in ColumIndex, quarter in ColumnType)
-- and the first quarter of data (year in ValueYear1, quarter in ValueYear2). A period is year * 4 + quarter - 1.
WITH data AS (
    SELECT cate_id, year * 4 + quarter - 1 AS period, value FROM bctc_kqkd_quy WHERE code = @Code AND @Typebc = 1
    UNION ALL
    SELECT cate_id, year * 4 + quarter - 1 AS period, value FROM bctc_cdkt_quy WHERE code = @Code AND @Typebc = 2
), cate AS (
    SELECT id, name, cate_level FROM bctc_kqkd_cate WHERE @Typebc = 1 AND type_view = @Type_view
    UNION ALL
    SELECT id, name, cate_level FROM bctc_cdkt_cate WHERE @Typebc = 2 AND type_view = @Type_view
), shown AS (
    SELECT MIN(period) AS first_period, MAX(period) - 4 * @PageIndex AS p FROM data
)
SELECT * FROM (
SELECT NULL AS ColumName, NULL AS ColumNameMobile, p / 4 AS ColumIndex, p % 4 + 1 AS ColumnType,
       first_period / 4 AS ValueYear1, first_period % 4 + 1 AS ValueYear2, NULL AS ValueYear3, NULL AS ValueYear4
FROM shown
UNION ALL
SELECT c.name, c.name, c.id, c.cate_level,
       IFNULL((SELECT value FROM data WHERE cate_id = c.id AND period = s.p - 3), 0),
       IFNULL((SELECT value FROM data WHERE cate_id = c.id AND period = s.p - 2), 0),
       IFNULL((SELECT value FROM data WHERE cate_id = c.id AND period = s.p - 1), 0),
       IFNULL((SELECT value FROM data WHERE cate_id = c.id AND period = s.p), 0)
FROM cate c, shown s
)
ORDER BY ColumName IS NOT NULL, ColumIndex;

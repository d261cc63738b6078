-- Stand-in on SQLite for the SQL Server procedure bctc_year_getbycondition @Code, @Typebc, @Type_view, @PageIndex:
-- the yearly report of company @Code (@Typebc 1: business results, bctc_kqkd_*; 2: balance sheet, bctc_cdkt_*), items of
-- view @Type_view, over four years, newest first, page @PageIndex going back four years a page. A first row without a
-- name holds the four years (ValueYear1-4), the last year of data (ColumIndex) and the first (ColumnType).
WITH data AS (
    SELECT cate_id, year, value FROM bctc_kqkd_nam WHERE code = @Code AND @Typebc = 1
    UNION ALL
    SELECT cate_id, year, value FROM bctc_cdkt_nam WHERE code = @Code AND @Typebc = 2
), cate AS (
    SELECT id, name, cate_level FROM bctc_kqkd_cate WHERE @Typebc = 1 AND type_view = @Type_view
    UNION ALL
    SELECT id, name, cate_level FROM bctc_cdkt_cate WHERE @Typebc = 2 AND type_view = @Type_view
), shown AS (
    SELECT MAX(year) AS last_year, MIN(year) AS first_year, MAX(year) - 4 * @PageIndex AS y FROM data
)
SELECT * FROM (
SELECT NULL AS ColumName, NULL AS ColumNameMobile, last_year AS ColumIndex, first_year AS ColumnType,
       y AS ValueYear1, y - 1 AS ValueYear2, y - 2 AS ValueYear3, y - 3 AS ValueYear4
FROM shown
UNION ALL
SELECT c.name, c.name, c.id, c.cate_level,
       IFNULL((SELECT value FROM data WHERE cate_id = c.id AND year = s.y), 0),
       IFNULL((SELECT value FROM data WHERE cate_id = c.id AND year = s.y - 1), 0),
       IFNULL((SELECT value FROM data WHERE cate_id = c.id AND year = s.y - 2), 0),
       IFNULL((SELECT value FROM data WHERE cate_id = c.id AND year = s.y - 3), 0)
FROM cate c, shown s
)
ORDER BY ColumName IS NOT NULL, ColumIndex;

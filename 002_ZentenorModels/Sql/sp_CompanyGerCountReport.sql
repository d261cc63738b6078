-- Stand-in on SQLite for the SQL Server procedure sp_CompanyGerCountReport @Code, @ExChangeId, @ProfessId:
-- the count and the market cap (on their last trading day) of the companies sp_GetCompanyByCondition lists for the same filters.
SELECT COUNT(*) AS TotalRow, IFNULL(SUM(d.market_cap), 0) AS MarketCap
FROM business_company b
LEFT JOIN stock_data d ON d.code = b.code AND d.date = (SELECT MAX(x.date) FROM stock_data x WHERE x.code = b.code)
WHERE b.is_active = 1 AND b.code LIKE IFNULL(@Code, '') || '%'
  AND (IFNULL(@ExChangeId, '') IN ('', '0') OR b.exchange_id = @ExChangeId)
  AND (IFNULL(@ProfessId, 0) = 0 OR b.profession_gics_id IN (WITH RECURSIVE tree(id) AS (SELECT @ProfessId UNION SELECT x.id FROM profession x JOIN tree ON x.parent_id = tree.id) SELECT id FROM tree));

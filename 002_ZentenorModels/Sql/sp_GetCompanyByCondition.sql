-- Stand-in on SQLite for the SQL Server procedure sp_GetCompanyByCondition @Code, @ExChangeId, @ProfessId, @Offset, @PageSize:
-- a page of the active companies whose code starts with @Code, on exchange @ExChangeId and in GICS industry @ProfessId
-- or any industry below it (empty or 0: any), with their last price, market cap and EPS, and the count of all that match.
SELECT b.code AS Code, b.name AS Name, b.exchange_name AS ExCode, b.exchange_name AS ExchangeCode, s.blue_chip AS blc,
       p.name AS ProfessionName, b.current_cp_ny AS KLCPNY, d.close_price AS Price, d.market_cap AS MarketCap,
       c.value_for_eps / d.listing_volume AS EPS, COUNT(*) OVER () AS TotalRow
FROM business_company b
LEFT JOIN stock_code s ON s.code = b.code
LEFT JOIN profession p ON p.id = b.profession_gics_id
LEFT JOIN cstc_hientai c ON c.code = b.code
LEFT JOIN stock_data d ON d.code = b.code AND d.date = (SELECT MAX(x.date) FROM stock_data x WHERE x.code = b.code)
WHERE b.is_active = 1 AND b.code LIKE IFNULL(@Code, '') || '%'
  AND (IFNULL(@ExChangeId, 0) = 0 OR b.exchange_id = @ExChangeId)
  AND (IFNULL(@ProfessId, 0) = 0 OR b.profession_gics_id IN (WITH RECURSIVE tree(id) AS (SELECT @ProfessId UNION SELECT x.id FROM profession x JOIN tree ON x.parent_id = tree.id) SELECT id FROM tree))
ORDER BY b.code
LIMIT @PageSize OFFSET @Offset;

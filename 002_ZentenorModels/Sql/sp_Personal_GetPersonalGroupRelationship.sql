-- Stand-in on SQLite for the SQL Server procedure sp_Personal_GetPersonalGroupRelationship @PersonalCode:
-- the companies in whose groups (personal_group) person @PersonalCode stands, each with every active person of its groups
-- (group, position, person) and the company's last close, change and change in percent.
WITH company AS (
    SELECT DISTINCT g.code FROM personal_group g
    JOIN personal p ON p.id = g.personal_id
    WHERE p.personal_code = @PersonalCode AND g.is_active = 1
)
SELECT b.code AS CompanyCode, b.name AS CompanyName, b.logo AS CompanyImage,
       d.change AS Change, d.per_change * 100 AS PercentChange, d.close_price AS Price,
       g.group_id AS GroupId, cg.group_name AS GroupName, g.position_id AS PositionId, pos.name AS PositionName,
       pos.index_view AS PositionIndex, p.id AS PersonalId, p.name AS PersonalName, p.personal_code AS PersonalCode, p.anh AS PersonalImage
FROM company c
JOIN business_company b ON b.code = c.code
JOIN personal_group g ON g.code = c.code AND g.is_active = 1
JOIN personal p ON p.id = g.personal_id AND p.is_active = 1
LEFT JOIN company_group_personal cg ON cg.id = g.group_id
LEFT JOIN position pos ON pos.id = g.position_id
LEFT JOIN stock_data d ON d.code = c.code AND d.date = (SELECT MAX(x.date) FROM stock_data x WHERE x.code = c.code)
ORDER BY b.code, g.group_id, pos.index_view;

-- Stand-in on SQLite for the SQL Server procedure Person_GetPersonSearchBox @name:
-- the active people whose name holds @name, each with a company where they hold an active position.
SELECT DISTINCT p.id AS personal_id, p.name AS personal_name, b.code AS code, b.name AS name
FROM personal p
JOIN company_person_position_map m ON m.id_person = p.id AND m.is_active = 1
JOIN business_company b ON b.id = m.id_company
WHERE p.is_active = 1 AND p.name LIKE '%' || @name || '%'
ORDER BY p.name, b.code;

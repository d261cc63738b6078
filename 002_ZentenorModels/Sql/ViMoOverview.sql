-- Stand-in on SQLite for the SQL Server procedure ViMoOverview (no parameters):
-- the latest value (last year, then last time part) of each macro indicator of vimo_data, with its category's name and unit.
SELECT cate_id, name, unit, year, value, 'T' || time_part || '/' || year AS timePart, time_part
FROM (
    SELECT d.cate_id, c.name, d.unit, d.year, d.value, d.time_part,
           ROW_NUMBER() OVER (PARTITION BY d.cate_id ORDER BY d.year DESC, d.time_part DESC) AS k
    FROM vimo_data d
    JOIN vimo_cate c ON c.id = d.cate_id
    WHERE d.value IS NOT NULL
)
WHERE k = 1
ORDER BY cate_id;

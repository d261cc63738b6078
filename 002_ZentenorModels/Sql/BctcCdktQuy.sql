-- Stand-in on SQLite for the SQL Server procedure BctcCdktQuy @code, @yx, @yy, @qx, @qy, @y1, @q1, ... @y5, @q5:
-- the items of the balance sheet (bctc_cdkt_cate, of the views company @code reports in)
-- with the company's values in the five quarters asked (v1-v5); an item's parent stands in
-- parent_id, groupid, cid and cgid (0 at the top), its depth in childs.
SELECT c.id, IFNULL(c.parent_id, 0) AS parent_id, IFNULL(c.parent_id, 0) AS groupid, IFNULL(c.parent_id, 0) AS cid,
       IFNULL(c.parent_id, 0) AS cgid, c.cate_level - 1 AS childs, c.name, c.cate_level,
       (SELECT v.value FROM bctc_cdkt_quy v WHERE v.code = @code AND v.cate_id = c.id AND v.year = @y1 AND v.quarter = @q1) AS v1,
       (SELECT v.value FROM bctc_cdkt_quy v WHERE v.code = @code AND v.cate_id = c.id AND v.year = @y2 AND v.quarter = @q2) AS v2,
       (SELECT v.value FROM bctc_cdkt_quy v WHERE v.code = @code AND v.cate_id = c.id AND v.year = @y3 AND v.quarter = @q3) AS v3,
       (SELECT v.value FROM bctc_cdkt_quy v WHERE v.code = @code AND v.cate_id = c.id AND v.year = @y4 AND v.quarter = @q4) AS v4,
       (SELECT v.value FROM bctc_cdkt_quy v WHERE v.code = @code AND v.cate_id = c.id AND v.year = @y5 AND v.quarter = @q5) AS v5
FROM bctc_cdkt_cate c
WHERE c.type_view IN (SELECT k.type_view FROM bctc_cdkt_cate k JOIN bctc_cdkt_quy v ON v.cate_id = k.id WHERE v.code = @code)
ORDER BY c.cate_level, c.id;

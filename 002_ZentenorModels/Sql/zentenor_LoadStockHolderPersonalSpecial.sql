-- Stand-in on SQLite for the SQL Server procedure zentenor_LoadStockHolderPersonalSpecial @code:
-- the insiders of company @code (active positions in company_person_position_map), by position title: their names and the
-- share of the company they hold together (person_stock.percent); owners are insiders holding 5% or more, others those
-- whose title is none of the listed; TongTyle is the share all insiders hold. A code with no insiders has no row.
WITH insider AS (
    SELECT DISTINCT p.id, p.name, pos.name AS title, IFNULL(ps.percent, 0) AS percent
    FROM company_person_position_map m
    JOIN personal p ON p.id = m.id_person
    JOIN position pos ON pos.id = m.id_position
    LEFT JOIN person_stock ps ON ps.person_id = p.id AND ps.code = m.stock_code AND ps.is_active = 1
    WHERE m.stock_code = @code AND m.is_active = 1
), role AS (
    SELECT title, group_concat(name, ', ') AS names, SUM(percent) AS percent FROM insider GROUP BY title
), person AS (
    SELECT DISTINCT id, name, percent FROM insider
)
SELECT @code AS code,
       (SELECT names FROM role WHERE title = 'Tổng giám đốc') AS NoiBo_Ceo, (SELECT percent FROM role WHERE title = 'Tổng giám đốc') AS tycb_Ceo,
       (SELECT names FROM role WHERE title = 'Thành viên HĐQT') AS NoiBo_Thanh_vien_hoi_dong_quan_tri, (SELECT percent FROM role WHERE title = 'Thành viên HĐQT') AS tycb_Thanh_vien_hoi_dong_quan_tri,
       (SELECT names FROM role WHERE title = 'Chủ tịch HĐQT') AS Noibo_Chu_tich_HDQT, (SELECT percent FROM role WHERE title = 'Chủ tịch HĐQT') AS tycb_Chu_tich_HDQT,
       (SELECT names FROM role WHERE title = 'Thành viên BKS') AS Thanh_vien_BKS_noi_bo, (SELECT percent FROM role WHERE title = 'Thành viên BKS') AS tycb_Thanh_vien_BKS_noi_bo,
       (SELECT names FROM role WHERE title = 'Thành viên Ban giám đốc') AS NoiBo_Thanh_vien_BKS, (SELECT percent FROM role WHERE title = 'Thành viên Ban giám đốc') AS tycb_Thanh_vien_BKS,
       (SELECT names FROM role WHERE title = 'Trưởng BKS') AS Noibo_Truong_ban_kiem_soat, (SELECT percent FROM role WHERE title = 'Trưởng BKS') AS tycb_Truong_ban_kiem_soat,
       (SELECT names FROM role WHERE title = 'Kế toán trưởng') AS NoiBo_Ke_toan_truong, (SELECT percent FROM role WHERE title = 'Kế toán trưởng') AS tycb_Ke_toan_truong,
       (SELECT names FROM role WHERE title = 'Thư ký HĐQT') AS ChucDanh_htro, (SELECT percent FROM role WHERE title = 'Thư ký HĐQT') AS tyle_htro,
       (SELECT names FROM role WHERE title = 'Phó Chủ tịch HĐQT') AS chucdanh_pct_hdqt, (SELECT percent FROM role WHERE title = 'Phó Chủ tịch HĐQT') AS tyle_pct_hdqt,
       (SELECT group_concat(name, ', ') FROM person WHERE percent >= 5) AS ThanhVienSoHuu,
       (SELECT SUM(percent) FROM person WHERE percent >= 5) AS tyle_ThanhVienSoHuu,
       (SELECT group_concat(name, ', ') FROM insider WHERE title NOT IN ('Tổng giám đốc', 'Thành viên HĐQT', 'Chủ tịch HĐQT', 'Thành viên BKS', 'Thành viên Ban giám đốc', 'Trưởng BKS', 'Kế toán trưởng', 'Thư ký HĐQT', 'Phó Chủ tịch HĐQT')) AS CoDongNoiBo,
       (SELECT SUM(percent) FROM insider WHERE title NOT IN ('Tổng giám đốc', 'Thành viên HĐQT', 'Chủ tịch HĐQT', 'Thành viên BKS', 'Thành viên Ban giám đốc', 'Trưởng BKS', 'Kế toán trưởng', 'Thư ký HĐQT', 'Phó Chủ tịch HĐQT')) AS tyle_CoDongNoiBo,
       (SELECT SUM(percent) FROM person) AS TongTyle,
       NULL AS TulePercentAddBlock
WHERE EXISTS (SELECT 1 FROM insider);
